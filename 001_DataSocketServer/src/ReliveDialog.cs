/*
 * Offers a rebirth that costs either one REBORN item or the configured coin amount, depending on
 * useItem. Reborn locks the dialog, registers for "RebornResponse" and posts a request.
 * HandleResponse then hides the dialog and, after the hide tween, either revives through
 * BattleLogic or shows the server's error. Giveup opens the quit hint with Show as its callback.
 */
using UnityEngine;

public class ReliveDialog : BaseDialog
{
    public GameObject itemHint;
    public UILabel needItem;
    public UILabel haveItem;

    public GameObject coinHint;
    public UILabel needCoin;
    public UILabel haveCoin;

    public GameObject halting;

    public UIButton btnGiveup;
    public UIButton btnReborn;

    /// <summary>
    /// This picks both which cost panel is shown and the rebornByItem flag sent with the request.
    /// </summary>
    public bool useItem;

    /// <summary>
    /// Holds the error code from HandleResponse until the delayed LateShowError reads it.
    /// </summary>
    string errorMsgCode;

    /// <summary>
    /// An active halting panel marks a request in flight, and Reborn uses this to ignore repeated
    /// presses.
    /// </summary>
    bool IsHalting()
    {
        return halting.activeSelf;
    }

    protected override void ClearAll()
    {
        itemHint = null;
        coinHint = null;
        halting = null;
    }

    protected override void ShowStuff()
    {
        itemHint.SetActive(false);
        coinHint.SetActive(false);
        halting.SetActive(false);

        if (useItem)
        {
            ShowItem();
        }
        else
        {
            ShowCoin();
        }

        SoundManager.Ins.Play(DataManager.Config.SEDialog);
    }

    private void ShowItem()
    {
        itemHint.SetActive(true);

        needItem.text = "1";
        haveItem.text = ItemManager.Ins.ItemAmountOnType(ItemType.REBORN).ToString();
    }

    private void ShowCoin()
    {
        coinHint.SetActive(true);

        needCoin.text = DataManager.Config.RebornCoin.ToString();
        haveCoin.text = UserProfileManager.Ins.GetCoin(CoinDef.SHOP).ToString();
    }

    public void Giveup()
    {
        Hide();
        Invoke("ShowQuitHint", showTween.duration);
    }

    void ShowQuitHint()
    {
        // QuitGameHint.Back calls Show through this callback, so backing out of quitting reopens
        // this dialog.
        DialogCaller.Ins.ShowQuit(new NormallCallback(Show));
    }

    public void Reborn()
    {
        if (IsHalting())
        {
            return;
        }

        Halt();

        // The handler is registered before posting so the reply cannot arrive unhandled.
        // HandleResponse unregisters itself first, so it runs once for each request.
        WebResponseDispatcher.Register("RebornResponse", HandleResponse);

        RebornRequest request = new RebornRequest();
        request.rebornByItem = useItem;
        UnityWebRequest.Instance.Post<RebornRequest>(request);
    }

    void Halt()
    {
        itemHint.SetActive(false);
        coinHint.SetActive(false);
        halting.SetActive(true);

        btnGiveup.SetState(UIButtonColor.State.Disabled, true);
        btnReborn.SetState(UIButtonColor.State.Disabled, true);
    }

    void HandleResponse(string jsonText)
    {
        WebResponseDispatcher.UnRegister("RebornResponse", HandleResponse);

        RebornResponse respond = JsonConverter.ToObject<RebornResponse>(jsonText);

        // The dialog hides whatever the outcome, and the follow-up is delayed by the tween
        // duration so it appears after this dialog has closed.
        Hide();

        if (respond.pass)
        {
            Invoke("LateRelive", showTween.duration);
        }
        else
        {
            errorMsgCode = respond.errorMsg;
            Invoke("LateShowError", showTween.duration);
        }
    }

    void LateRelive()
    {
        BattleLogic.Ins.Relive();
    }

    void LateShowError()
    {
        DialogCaller.Ins.ShowError(errorMsgCode);
    }
}
