/*
 * After arriving from the Login stage, hands one cached sprite entry per second to the loader,
 * then stops repeating and destroys itself; from any other stage it destroys itself at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainUICacheCenter : MonoBehaviour {
	public List<SpriteDescriber> m_needCache;
	public BindAtlasLoader m_loader;

	int index = 0;

	void Start(){
		if(IntervalCamera.Instance.lastStageName == "Login"){
			InvokeRepeating("Cache", 1.0f, 1.0f);
		}else{
			Destroy(gameObject);
		}
	}

	void OnDestroy(){
		m_needCache.Clear();
		m_needCache = null;

		m_loader = null;
	}

	void Cache(){
		if(index < m_needCache.Count){
			m_loader.LoadedBindAtlas(m_needCache[index]);
			index++;
		}else{
			CancelInvoke("Cache");
			Destroy(gameObject);
		}        
	}
}
