/*
 * Offers a replay of the last battle, plus an optional ad. Show registers an error handler and
 * stores the close callback. WantToPlay hides both buttons and restarts the last battle if
 * Validate passes. ToMain cancels the battle, reverses the show tween and fires onClosed after the
 * tween's duration. Every failed check in Validate shows a warning whose callback is ToMain.
 */
using UnityEngine;

public class PlayAgain : MonoBehaviour
{
    public UIGrid grid;
	public UIButton play;
	public UIButton toMain;
    public UIButton adBtn;
    public UITweener showTween;
    public GameObject adLoading;
    public UIWarningMsg cardFull;
    public UIWarningMsg itemFull;
    public UIWarningMsg weaponFull;
    public UIWarningMsg apNotEnough;
    public UIWarningMsg keyNotEnough;

    public NormallCallback onClosed;

    void OnDestroy()
    {
        // Undoes the registration made in Show.
        WebResponseDispatcher.UnRegister(
            "ErrorResponseCode",
            ErrorResponse
        );

        grid = null;
        play = null;
        toMain = null;
        adBtn = null;
        showTween = null;
        adLoading = null;

        cardFull = null;
        itemFull = null;
        weaponFull = null;
        apNotEnough = null;
        keyNotEnough = null;
    }

    public void Show(NormallCallback closeCallBack)
    {
        WebResponseDispatcher.Register(
            "ErrorResponseCode",
            ErrorResponse
        );

        onClosed = closeCallBack;
        // The ad button is shown only when BattleLogManager.Ins.bAd is true.
        adBtn.gameObject.SetActive(BattleLogManager.Ins.bAd);
        gameObject.SetActive(true);
    }

    public void WantToPlay()
    {
        // The buttons are hidden before validation so they cannot be pressed again while a warning
        // or request is pending.
        DisableBtn();
        if (Validate())
        {
            BattleLogManager.Ins.GoLastBattle();
        }
    }

    public void ToMain()
    {
        DisableBtn();
        BattleLogManager.Ins.CancelLastBattle();
        // DoCallback is timed to the tween's duration so that onClosed runs once the panel has
        // finished hiding.
        Invoke("DoCallback", showTween.duration);
        showTween.PlayReverse();
    }

    public void OpenAd()
    {
        GoogleMobileAdsManager.Ins.StartInterstitial(OpenAdReturn, OpenAdFail);
        adBtn.gameObject.SetActive(false);
        adLoading.SetActive(true);
    }
    
    public void OpenAdReturn()
    {
        adLoading.SetActive(false);
        ADReturnRequest req = new ADReturnRequest();
        req.type = 1;
        UnityWebRequest.Instance.Post<ADReturnRequest>(req, true);
    }

    public void OpenAdFail()
    {
        adLoading.SetActive(false);
    }

    private void DisableBtn()
    {
        play.gameObject.SetActive(false);
        toMain.gameObject.SetActive(false);
    }

    private void DoCallback()
    {
        if (onClosed != null)
        {
            onClosed();
        }
    }

    private bool Validate()
    {
        // Checks run in a fixed order, inventory limits first and then AP and KP against the
        // stage's costs, and only the first failure is reported.
        if (CardManager.Ins.IsOverCardSize(0))
        {
            WarningSystem.Instance.ShowWarningMessage(cardFull, ToMain);
            return false;
        }
        if (ItemManager.Ins.IsOverBagSize(0))
        {
            WarningSystem.Instance.ShowWarningMessage(itemFull, ToMain);
            return false;
        }
        if (WeaponManager.Ins.IsOverWeaponSize(0))
        {
            WarningSystem.Instance.ShowWarningMessage(weaponFull, ToMain);
            return false;
        }
        int id = BattleLogManager.Ins.BattleID;
        LittleStageTemplateStorage tstorage = DataManager.instance.GetStorage<LittleStageTemplateStorage>();
        LittleStageTemplate question_template = tstorage.GetAt(id);
        if (UserProfileManager.Ins.GetCoin(CoinDef.AP) < question_template.ap)
        {
            WarningSystem.Instance.ShowWarningMessage(apNotEnough, ToMain);
            return false;
        }
        if (UserProfileManager.Ins.GetCoin(CoinDef.KP) < question_template.key)
        {
            WarningSystem.Instance.ShowWarningMessage(keyNotEnough, ToMain);
            return false;
        }
        return true;
    }

    private void ErrorResponse(string jsonString)
    {
        // Only the main-menu button comes back after a server error; play stays hidden. The grid
        // is repositioned to lay out the remaining button.
        toMain.gameObject.SetActive(true);
        grid.repositionNow = true;
    }
}
