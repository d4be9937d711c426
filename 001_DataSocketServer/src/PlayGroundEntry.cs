/*
 * Button handlers that record the chosen playground mode in PlayGroundDataManager and then ask
 * IntervalCamera to switch to the "PlayGround" stage.
 */
using UnityEngine;

public class PlayGroundEntry : MonoBehaviour {
    public void EnterMatch() {
        PlayGroundDataManager.Ins.m_curType = PlayGroundType.Match;
        Go();
    }
    public void EnterPray() {
        PlayGroundDataManager.Ins.m_curType = PlayGroundType.Pray;
        Go();
    }
    public void EnterMagicPlane() {
        PlayGroundDataManager.Ins.m_curType = PlayGroundType.MagicPlane;
        Go();
    }
    /// <summary>
    /// Without an IntervalCamera instance, the mode is recorded but the stage does not switch.
    /// </summary>
    private void Go() {
        if (IntervalCamera.Instance != null) {
            IntervalCamera.Instance.stageName = "PlayGround";
            IntervalCamera.Instance.SetEnable(true, true);
        }
    }
}
