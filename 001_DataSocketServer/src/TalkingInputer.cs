/*
 * Plays a scripted dialogue from a NewbieTemplate. Each line's key is looked up in the Newbie
 * string table and shown with a matching icon and an optional shake. NextWord is hooked to the
 * label's onFinish, so each finished line moves to the next. After the last line it unhooks itself
 * and fades the label out. OnFadeOutFinish then sets the template's next progress bit if that bit
 * is still clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class TalkingInputer : MonoBehaviour
{
    #region 元件 變數
    public UITalkingLabel m_talkLabel;
    public UISprite m_icon;
    public ShakeGameObject m_shake;
    #endregion

    #region 模版相關 變數
    /// <summary>
    /// Set by StartTalkByNewbieTemplate; NextWord and OnFadeOutFinish read it.
    /// </summary>
    private NewbieTemplate m_newbieTemplate;
    #endregion

    #region 相關流程 變數
    private int m_wordCount;
    #endregion

    #region 直接取用模版進行自動化流程
    public void StartTalkByNewbieTemplate(int a_id)
    {
        m_newbieTemplate = DataManager.instance.GetStorage<NewbieTemplateStorage>().GetAt(a_id);

        if (m_newbieTemplate != null)
        {
            m_wordCount = 0;
            // Registered before the first line is shown, so that line's finish moves the dialogue
            // on.
            EventDelegate.Add(m_talkLabel.onFinish, NextWord);

            m_talkLabel.Text = StringTableManager.Instance.GetString(TextCategory.Newbie, m_newbieTemplate.m_words[m_wordCount]);
            // m_icons is indexed without a length check, so it needs an entry for every word.
            m_icon.spriteName = m_newbieTemplate.m_icons[m_wordCount];
            // The shake list may be shorter than the word list; a missing entry means no shake.
            if (m_newbieTemplate.m_shakes.Count > m_wordCount && m_newbieTemplate.m_shakes[m_wordCount])
            {
                m_shake.Begin();
            }
        }
    }
    #endregion

    #region 以下為提供看圖說故事，彈性腳本用
    public void StartTalkByString(string a_string)
    {
    }
    #endregion


    public void NextWord()
    {
        // Advances first, so the index names the line about to be shown. With 3 words, the third
        // onFinish reaches 3 and ends the dialogue.
        m_wordCount++;
        if (m_wordCount < m_newbieTemplate.m_words.Count)
        {
            m_talkLabel.Text = StringTableManager.Instance.GetString(TextCategory.Newbie, m_newbieTemplate.m_words[m_wordCount]);
            m_icon.spriteName = m_newbieTemplate.m_icons[m_wordCount];
            if (m_newbieTemplate.m_shakes.Count > m_wordCount && m_newbieTemplate.m_shakes[m_wordCount])
            {
                m_shake.Begin();
            }
        }
        else
        {
            // Unhooking here stops later label finishes from calling NextWord for this dialogue.
            EventDelegate.Remove(m_talkLabel.onFinish, NextWord);
            m_talkLabel.FadeOut();
        }
    }

    public void OnFadeOutFinish()
    {
        // m_nextValue is 1-based; 0 means no follow-up bit, and a bit that is already set is left
        // alone.
        if (m_newbieTemplate != null &&
            m_newbieTemplate.m_nextValue > 0 &&
            (NewbieDataManager.Ins.GetNewbieMask(m_newbieTemplate.m_nextType) & (1 << (m_newbieTemplate.m_nextValue-1))) == 0)
        {
            NewbieDataManager.Ins.SetNewbieMask(m_newbieTemplate.m_nextType, m_newbieTemplate.m_nextValue - 1, m_newbieTemplate.m_nextSave);
        }
    }
}
