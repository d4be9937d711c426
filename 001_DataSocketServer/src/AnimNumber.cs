/*
 * Counts a label up from zero towards a target over numberDuration seconds while replaying its
 * tweens, then hides the object once the longest tween has had time to finish. AddVal starts or
 * extends the count, Update advances it each frame, and Disable runs on a timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimNumber : MonoBehaviour {
	public UILabel label;
	public List<UITweener> tweens;
	public string prefix;
	public float numberDuration;
	float showDuration;
	float pastTime;
	bool doing;
	float target;
	float displayVal;
	
	void OnDistroy(){
		label = null;
		tweens.Clear ();
		tweens = null;
	}
	// Use this for initialization
	void Awake () {
		showDuration = 0f;
		foreach (var tween in tweens) {
			// Keeps the largest duration plus delay, e.g. tweens of 0.3+0.2 and 0.4+0 give 0.5
			// seconds.
			if(showDuration<tween.duration+tween.delay){
				showDuration = tween.duration+tween.delay;
			}
		}
		gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		if(!doing)return;
		pastTime +=Time.deltaTime;
		// Lerp clamps at 1, so once pastTime reaches numberDuration val equals target and the
		// check below stops counting.
		float val = Mathf.Lerp(0,target,pastTime/numberDuration);
		if (val>=displayVal) {
			displayVal = val;
			label.text = string.Format ("{0}{1}", prefix, Mathf.RoundToInt (displayVal));
		}
		if(displayVal==target){
			doing = false;		
		}
	}
	
	public void AddVal(float val){
		// A call after counting has finished restarts from zero, while calls during a count add to
		// the current target and restart its timer.
		if(!doing){
		displayVal = 0;
		target = 0;
		doing = true;
		gameObject.SetActive(true);
		}
		target += val;
		pastTime = 0;
		tweens.ForEach(ResetTween);
		CancelInvoke ("Disable");
		// Each call pushes the hide back by a full showDuration.
		Invoke ("Disable", showDuration);
	}
	
	void ResetTween(UITweener tween){
		tween.ResetToBeginning ();
		tween.PlayForward ();
	}
	
	void Disable(){
		gameObject.SetActive (false);
	}
}
