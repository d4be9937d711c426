/*
 * Manages a reusable effect object. A child root reports when it has finished, and OnFinish then
 * passes the object to the recycle callback or destroys it outside the editor. Replay activates
 * the object and restarts every emitter, sprite animation and shaker collected by FindAllChilds.
 * Setting replay makes one replay happen on the next Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReuseEffect : MonoBehaviour {
	public GameObjectCallback onRecycle;
	public bool replay = false;
	public ReplayMono childRoot; 
	public List<Particle2DEmitter> emitters;
	public List<DynamicSpriteAnim> spriteAnims;
	public List<ShakeBattleField> shakers;
	
	void OnDestroy()
	{
		onRecycle = null;
		childRoot = null;
		emitters.Clear();
		emitters = null;
		spriteAnims.Clear();
		spriteAnims = null;
		shakers.Clear();
		shakers = null;
	}
	void Awake () 
	{
		if (childRoot != null)
		{
			// Only a child root that is already assigned gets wired here, so FindFirstChild must
			// set it before Awake runs.
			childRoot.onFinished = OnFinish;	
		}
	}
	
	void Update () 
	{
		if (replay)
		{
			Replay();
			// Resetting the flag keeps the replay to one frame instead of restarting the effect
			// every frame.
			replay = false;
		}
	}
	
	public void OnFinish()
	{
		if (onRecycle != null)
		{
			onRecycle(gameObject);
		}
		else if (!Application.isEditor)
		{
			Destroy(gameObject);
		}
	}
	
	public void FindFirstChild()
	{
		if (transform.childCount == 0)
		{
			return;
		}
		
		// Only the first child is checked, and the first matching component type wins: emitter,
		// then sprite animation, then shaker.
		var firstObject = transform.GetChild(0).gameObject;
		var par = firstObject.GetComponent<Particle2DEmitter>();
		if (par != null)
		{
			childRoot = par;
			return;
		}
		var spriteAnim = firstObject.GetComponent<DynamicSpriteAnim>();
		if (spriteAnim != null)
		{
			childRoot = spriteAnim;
			return;
		}
		var shaker = firstObject.GetComponent<ShakeBattleField>();
		if (shaker != null)
		{
			childRoot = shaker;
			return;
		}
	}
	
	public void FindAllChilds()
	{
		if (emitters != null)
		{
			emitters.Clear();
		}
		emitters = new List<Particle2DEmitter>();
		// The Unity list overload also collects the component on this object itself.
		GetComponentsInChildren(emitters);
		if (spriteAnims != null)
		{
			spriteAnims.Clear();
		}
		spriteAnims = new List<DynamicSpriteAnim>();
		GetComponentsInChildren(spriteAnims);
		if (shakers != null)
		{
			shakers.Clear();
		}
		shakers = new List<ShakeBattleField>();
		GetComponentsInChildren(shakers);
	}
	public void Replay()
	{
		gameObject.SetActive(true);
		if (emitters != null)
		{
			foreach (var emitter in emitters)
			{
				emitter.Replay();
			}
		}
		if (spriteAnims != null)
		{
			foreach (var spriteAnim in spriteAnims)
			{
				spriteAnim.Replay();
			}
		}
		if (shakers != null)
		{
			foreach (var shaker in shakers)
			{
				shaker.Replay();
			}
		}
	}
}
