/*
 * Shows a pass-reward popup. It removes the previous drop items, plays the dialog sound, builds
 * the new items, replays the intro tween and shows the title for the bonus type. Half a second
 * later every item opens its gift.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassBonus : DropItemList {
	public UITweener tween;
	public GameObject firstPassTitle;
	public GameObject allPassTitle;
	
	protected override void OnDestroy() {
		base.OnDestroy ();
		tween = null;
		firstPassTitle = null;
		allPassTitle = null;
	}
	
	public void Show(List<TempDropItem> drops,BonusType bonusType){
		ClearItems();
		SoundManager.Ins.Play (DataManager.Config.SEDialog, 0f, false, 1f);
		CreateItems (drops);
		Invoke ("ShowItems", 0.5f);
		gameObject.SetActive (true);
		tween.ResetToBeginning ();
		tween.PlayForward ();
		// Any other bonus type leaves both titles hidden.
		firstPassTitle.gameObject.SetActive (bonusType==BonusType.FIRST_PASS);
		allPassTitle.gameObject.SetActive (bonusType==BonusType.ALL_PASS);
	}
	
	public void Hide(){
		gameObject.SetActive (false);
	}
	
	void ShowItems(){
		foreach (ResultDropBase item in dropsList) {
			item.OpenGift();	
		}
	}
	
	void ClearItems(){
		foreach (ResultDropBase item in dropsList) {
			Destroy(item.gameObject);
		}
		// Emptying the list after destroying the items keeps a later ShowItems call from reaching
		// removed objects.
		dropsList.Clear();
	}
}
