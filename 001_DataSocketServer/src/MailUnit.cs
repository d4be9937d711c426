/*
 * One mail row: CustomApply fills the title, content, icon and expiry from a GiftPacket, and the
 * take button forwards the stored custom flag and id to m_control.
 */
using System;
using UnityEngine;


public class MailUnit : ReuseListUnit<MailView, GiftPacket>
{
    #region Properity

    int Id;
    bool bCustom;
    #endregion

    #region Widget
    public SetLabelString m_title;
    public SetLabelString m_content;
    public BindAtlasLoader m_icon;
    public UILabel m_deadline;
    public UIButton m_getBtn;
    #endregion

    #region Event

    public DesName m_friendMsg;

    #endregion

    private void Start()
    {
        Init();
    }

    void OnDestroy()
    {
        m_title = null;
        m_content = null;
        m_icon = null;
        m_deadline = null;
        m_getBtn = null;
    }

    /// <summary>
    /// Both overloads share the same body; the view argument is ignored.
    /// </summary>
    protected override void CustomApply(int a_index, GiftPacket a_packet, MailView a_control)
    {
        CustomApply(a_index, a_packet);
    }
    protected override void CustomApply(int a_index, GiftPacket a_packet)
    {
        bCustom = a_packet.bCustom;
        Id = a_packet.id;
        
        GiftTemplate template = null;
        if (a_packet.bCustom)
        {
            // Custom packets use the fixed gift template 10000 for the icon and show the packet's
            // own title and content.
            template = DataManager.instance.GetStorage<GiftTemplateStorage>().GetAt(10000);
            m_title.SetUp(a_packet.title);
            m_content.SetUp(a_packet.content);
            m_title.enabled = false;
            m_content.enabled = false;

            m_icon.LoadedBindAtlas(template.m_desc);
        }
        else
        {
            template = DataManager.instance.GetStorage<GiftTemplateStorage>().GetAt(a_packet.index[0]);
            m_title.enabled = true;
            m_content.enabled = true;
            m_content.SetUp(template.m_desc.m_category, template.m_desc.m_commentStrTag);

            // For normal packets the icon field is looked up as a friend id. A found friend (id
            // above zero) gets their character icon, or a blank icon if the template is zero or
            // less, plus a title formatted with their name through m_friendMsg.
            FriendPacket friend = FriendDataManager.Ins.GetBuddyPacket(a_packet.icon);
            if(friend.id > 0)
            {
                if(friend.template > 0)
                {
                    PlayerTemplate paTemplate = DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(friend.template);
                    m_icon.LoadedBindAtlas(UICommon.generateCharAtlasByID(paTemplate.m_iconImage),paTemplate.m_iconImage.ToString());
                }
                else
                {
                    m_icon.LoadedBindAtlas(UICommon.GetNullIconDes());
                }

                m_title.SetUp(string.Format(m_friendMsg.Name,friend.name));
            }
            else
            {
                m_title.SetUp(template.m_desc);
                m_icon.LoadedBindAtlas(template.m_desc);
            }
        }

        m_deadline.text = ParseTime(a_packet.expireDate);
    }

    public void OnTake()
    {
        m_control.OnTake(bCustom, Id);
    }

    /// <summary>
    /// Shows whole days if at least one day remains, else whole hours if at least one hour remains,
    /// else minutes: 1 day 5 hours gives days 1, and 50 minutes gives minutes 50. An unparsable
    /// date becomes DateTime.MinValue, so the span is negative and falls through to minutes.
    /// </summary>
    public string ParseTime(string a_time)
    {
        DateTime date;
        DateTime.TryParse(a_time, out date);
        TimeSpan time = date - TempDataManager.Ins.Now;

        if (time.TotalDays >= 1)
        {
            return  string.Format(StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_DAY_MAIL"), time.Days);
        }
        else if (time.TotalHours >= 1)
        {
            return string.Format(StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_HOUR_MAIL"), time.Hours);
        }
        else
        {
            return string.Format(StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_MINUTE_MAIL"), time.Minutes);
        }
    }
}
