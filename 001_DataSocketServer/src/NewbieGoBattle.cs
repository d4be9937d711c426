/*
 * Starts newbie battles through BattleLogManager. Excute starts the first one directly. Excute2
 * first asks the server for a stranger list; its reply handler then starts the second battle with
 * the configured stage, the configured waves and the first stranger's id.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;
using UnityEngine;

public class NewbieGoBattle : MonoBehaviour
{
    public int stageId=0;
    public List<int> waveIds;

    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister(
            "LoadStrangerResponse",
            new ResponseCallback(this.LoadStrangerResponse));
    }

    public void Excute()
    {
        Debug.LogWarning("Newbie GoBattle 1");
        BattleLogManager.Ins.NewbieBattle();
    }

    public void Excute2()
    {
        Debug.LogWarning("Newbie GoBattle 2");

        WebResponseDispatcher.Register(
            "LoadStrangerResponse",
            new ResponseCallback(this.LoadStrangerResponse));

        LoadStrangerRequest request = new LoadStrangerRequest();

        UnityWebRequest.Instance.Post(request);
    }

    public void LoadStrangerResponse(string jsonText)
    {
        // Unregisters at once, so each Excute2 call handles one reply. OnDestroy covers the case
        // where no reply ever came.
        WebResponseDispatcher.UnRegister(
            "LoadStrangerResponse",
            new ResponseCallback(this.LoadStrangerResponse));

        LoadStrangerResponse response = JsonConverter.ToObject<LoadStrangerResponse>(jsonText);

        int art=0;
        // An empty list leaves art at 0.
        if (response.list.Count > 0) art = response.list[0].id;
        BattleLogManager.Ins.NewbieBattle2(stageId, waveIds, art);
    }
}
