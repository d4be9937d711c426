using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mini-game picked to play and the player's scores in each.
/// </summary>
public class PlayGroundDataManager : MonoBehaviour
{
    public PlayGroundType m_curType = PlayGroundType.Match;

    List<PlayGroundScore> m_scores = new List<PlayGroundScore>();

    static PlayGroundDataManager m_instance = null;
    public static PlayGroundDataManager Ins
    {
        get { return m_instance; }
    }

    void Awake()
    {
        if (m_instance == null)
            m_instance = this;
    }

    void Start()
    {
        WebResponseDispatcher.Register("QueryPlayGroundResponse", QueryPlayGroundResponse);
    }

    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("QueryPlayGroundResponse", QueryPlayGroundResponse);
    }

    /// <summary>
    /// The scores of the game, zero when the server sent none.
    /// </summary>
    public PlayGroundScore GetScore(PlayGroundType a_type)
    {
        PlayGroundScore score = m_scores.Find(x => x.gameType == a_type);
        return score ?? new PlayGroundScore { gameType = a_type };
    }

    public void Query()
    {
        UnityWebRequest.Instance.Post(new QueryPlayGroundRequest(), false);
    }

    void QueryPlayGroundResponse(string a_json)
    {
        m_scores = JsonConverter.ToObject<QueryPlayGroundResponse>(a_json).scores ?? new List<PlayGroundScore>();
    }
}
