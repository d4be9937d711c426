/*
 * Renders one friend row and forwards its button clicks to the owning FriendView, passing the
 * row's id or its whole packet. CustomApply fills name, login text, rank, skill level, icon and
 * skill description, then uses the packet's applyfrom and state to choose which buttons appear and
 * how they look. ApplyOne fills only the display fields. CustomApplyState switches between the
 * player-info and skill-info blocks based on the first custom state flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendUnit : ReuseListUnit<FriendView, FriendPacket>
{
	public int Id;

	public BindAtlasLoader icon;
	public UIButton buttonSingle;
	public UIButton buttonAccept;
	public UIButton buttonReject;

	public SetLabelString labelSingle;
	public SetLabelString labelAccept;
	public SetLabelString labelReject;

	public GameObject objButtonSingle;
	public GameObject objButtonReject;
	public GameObject objButtonAccept;

	public GameObject m_playInfo;
	public UILabel nameLabel;
	public UILabel loginTimeLabel;
	public SpriteNumberEx rank;
	public GameObject m_skInfo;
	public SetLabelString skillDes;
    public SpriteNumberEx skillRank;
	public GameObject objButtonBattle;     // battle button
	public GameObject fpPointLabel;	// fp data display
	public GameObject objIsMyFriend; //you have been my friend

	/// <summary>
	/// Button sprites indexed by case: 0 inviting, 1 none, 2 stage, 3 and 4 accepted with gifted
	/// true or false, 5 invited accept, 6 accepted reject, 7 invited reject. At least eight entries
	/// are needed.
	/// </summary>
	[SerializeField]
	public List<string> m_btnSprite;
	/// <summary>
	/// Button labels, using the same indices as m_btnSprite.
	/// </summary>
	[SerializeField]
	public List<DesNameColor> m_btnLabelDes;

	/// <summary>
	/// Kept because OnBattle passes the whole packet, not just Id.
	/// </summary>
	FriendPacket thispacket;

	void Start()
	{
		Init();
	}

	void OnDestroy()
	{
		icon = null;
		buttonSingle = null;
	}

	/// <summary>
	/// The control argument is ignored; both overloads fill the row the same way.
	/// </summary>
	protected override void CustomApply(int a_index, FriendPacket a_packet, FriendView a_control)
	{
		CustomApply(a_index, a_packet);
	}

	protected override void CustomApply(int a_index, FriendPacket a_packet)
	{
		thispacket = a_packet;
		Id = a_packet.id;
		nameLabel.text = a_packet.name;
		loginTimeLabel.text = a_packet.GetLastLoginText();
		rank.Number = a_packet.rank;
        // sklv is zero-based: it indexes the skill group directly and is shown plus one, so sklv 0
        // displays as level 1.
        skillRank.Number = a_packet.sklv + 1;
        
        // A negative template means there is no character data, so the icon and skill description
        // are cleared.
        if (a_packet.template >= 0)
        {
			PlayerTemplate pt = DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(a_packet.template);
			icon.LoadedBindAtlas(UICommon.generateCharAtlasByID(pt.m_iconImage), pt.m_iconImage.ToString());
			if (pt.m_bind_supportSkillGroup.Get() != null)
			{
				PassiveSkillTemplate psk = pt.m_bind_supportSkillGroup.Get().GetAt(a_packet.sklv);
				if (psk != null)
				{
					skillDes.SetUp(psk.m_desc.m_category, psk.m_desc.m_commentStrTag);
				}
			}
		}
        else
        {
            Debug.LogWarning("Friend's Template is null");
            icon.ClearSprite();
            skillDes.SetUp(string.Empty);
        }

		if (a_packet.applyfrom == ApplyFrom.Normal)
		{
			switch ((FriendState)a_packet.state)
			{
			case FriendState.ACCEPT:
				objButtonReject.SetActive(true);
				objButtonAccept.SetActive(true);
				objButtonSingle.SetActive(false);
				objButtonBattle.SetActive(false);
				fpPointLabel.SetActive(false);
				objIsMyFriend.SetActive(false);

				// For accepted friends the accept button acts as the gift button; it is enabled
				// and uses sprite 3 only when gifted is true, otherwise sprite 4 and disabled.
				buttonAccept.normalSprite = a_packet.gifted == true ? this.m_btnSprite[3] : this.m_btnSprite[4];
				labelAccept.SetUp(a_packet.gifted == true ? this.m_btnLabelDes[3] : this.m_btnLabelDes[4]);
				buttonAccept.isEnabled = a_packet.gifted == true ? true : false;

				// The reject button here removes an existing friend; FriendManager.OnReject routes
				// that through a confirmation.
				buttonReject.normalSprite = m_btnSprite[6];
				labelReject.SetUp(this.m_btnLabelDes[6]);
				break;
			case FriendState.INVITING:
				objButtonReject.SetActive(false);
				objButtonAccept.SetActive(false);
				objButtonSingle.SetActive(true);
				objButtonBattle.SetActive(false);
				fpPointLabel.SetActive(false);
				objIsMyFriend.SetActive(false);

				buttonSingle.normalSprite = m_btnSprite[0];
				labelSingle.SetUp(this.m_btnLabelDes[0]);
				break;
			case FriendState.INVITED:
				objButtonReject.SetActive(true);
				objButtonAccept.SetActive(true);
				objButtonSingle.SetActive(false);
				objButtonBattle.SetActive(false);
				fpPointLabel.SetActive(false);
				objIsMyFriend.SetActive(false);

				buttonAccept.normalSprite = m_btnSprite[5];
				labelAccept.SetUp(this.m_btnLabelDes[5]);
				buttonAccept.isEnabled = true;

				buttonReject.normalSprite = m_btnSprite[7];
				labelReject.SetUp(this.m_btnLabelDes[7]);
				break;
			case FriendState.NONE:
				objButtonReject.SetActive(false);
				objButtonAccept.SetActive(false);
				objButtonSingle.SetActive(true);
				objButtonBattle.SetActive(false);
				fpPointLabel.SetActive(false);
				objIsMyFriend.SetActive(false);

				buttonSingle.normalSprite = m_btnSprite[1];
				labelSingle.SetUp(this.m_btnLabelDes[1]);
				break;
			default:
				break;
			}
		}
		else if(a_packet.applyfrom == ApplyFrom.Stage) // Stage
		{
			// Stage rows show only the battle button; the points label follows JudgeFP and the
			// friend marker shows for accepted friends.
			objButtonReject.SetActive(false);
			objButtonAccept.SetActive(false);
			objButtonSingle.SetActive(false);
			objButtonBattle.SetActive(true);
			fpPointLabel.SetActive(JudgeFP(a_packet));
			objIsMyFriend.SetActive(a_packet.state == (int)FriendState.ACCEPT);

			buttonSingle.normalSprite = m_btnSprite[2];
			labelSingle.SetUp(this.m_btnLabelDes[2]);
		}

	}

	protected override void CustomApplyState(TPacketState a_state)
	{
		// bCustomState[0] true shows the skill block, false the player-info block; exactly one of
		// the two is active.
		m_playInfo.SetActive(!a_state.bCustomState[0]);
		m_skInfo.SetActive(a_state.bCustomState[0]);
	}

	/// <summary>
	/// The single button and the accept button both report to the control as an accept for this Id.
	/// </summary>
	public void OnSingle()
	{
		m_control.OnAccept(Id);
	}

	public void OnReject()
	{
		m_control.OnReject(Id);
	}

	public void OnAccept()
	{
		m_control.OnAccept(Id);
	}

	public void OnBattle()
	{
		m_control.OnBattle(thispacket);
	}
	/// <summary>
	/// Strangers in state NONE never show the label. Anyone else shows it unless the Day of
	/// LastUseDate equals the Day of now; only the day-of-month part is compared.
	/// </summary>
	public bool JudgeFP(FriendPacket a_packet)
	{
		if (a_packet.state == (int)FriendState.NONE)
		{
			return false;
		}
		else
		{
			if (a_packet.LastUseDate.Day == TempDataManager.Ins.Now.Day)
			{
				return false;
			}
		}
		return true;
	}
    /// <summary>
    /// Fills the same display fields as CustomApply, but leaves login text, buttons and the stored
    /// packet untouched.
    /// </summary>
    public void ApplyOne(FriendPacket a_packet)
    {
		Id = a_packet.id;
		nameLabel.text = a_packet.name;
		rank.Number = a_packet.rank;
        skillRank.Number = a_packet.sklv + 1;
        if (a_packet.template >= 0)
        {
			PlayerTemplate pt = DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(a_packet.template);
			icon.LoadedBindAtlas(UICommon.generateCharAtlasByID(pt.m_iconImage), pt.m_iconImage.ToString());
			if (pt.m_bind_supportSkillGroup.Get() != null)
			{
				PassiveSkillTemplate psk = pt.m_bind_supportSkillGroup.Get().GetAt(a_packet.sklv);
				if (psk != null)
				{
					skillDes.SetUp(psk.m_desc.m_category, psk.m_desc.m_commentStrTag);
				}
			}
		}
        else
        {
            Debug.LogWarning("Friend's Template is null");
            icon.ClearSprite();
            skillDes.SetUp(string.Empty);
        }
    }
}
