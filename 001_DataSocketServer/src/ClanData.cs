/*
 * Serializable record of one clan, built on ProtectData. It holds the clan's settings, its
 * leadership and member lists, the fund and dedication totals, the member's own status and
 * permission, and the chat log.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ClanData : ProtectData
{
    // 互助會自身資料
    public int id = -1;                                             // 所屬互助會ID
    /// <summary>
    /// Defaults to an empty string, while name and the other strings start as null.
    /// </summary>
    public string password = string.Empty;
    public string name;                                             // 互助會名稱
    public int count;                                               // 互助會人數目前
    public string info_out;
    public string info_in;
    public int level;                                               // 互助會等級
    public int code;                                                // 可進入密碼
    public ClanInviteType invite_type;                              // 互助會開放狀態
    public DateTime createDate;                                     // 建立時間
    public string createDateString;
    public string creater;                                          // 建立者

    // 其他
    public int leader;                                              // 會長
    /// <summary>
    /// Like the other lists without an initializer, this is null on a new instance until it is
    /// assigned.
    /// </summary>
    public List<int> sub_leaders;                                   // 副會長
    public int money;                                               // 互助金
    public List<int> sub;                                           // 幹部
    public int guild_temp;                                          // 同屬支部範本
    public List<int> guild_apply;                                   // 待審核名單
    public string guild_temp_name;                                  // 支部名稱
    public int guild = -1;                                          // 所屬支部ID(<= 0 為無所屬支部)

    public int dedication_week;                                     // 週獻金
    public int dedication_total;                                    // 累積獻金
    public List<int> useCount;                                      // 每月次數
    public DateTime leave_date;                                     // 離開互助會時間
    public string leave_date_string;

    // 個人
    public ClanMemberStatus status;                                 // 遠征狀況
    public ClanMemberPermission permission;                         // 權限

    public int maxChatVer;                                          // Max id number

    /// <summary>
    /// Initialised here, so chat entries can be added to a new instance at once.
    /// </summary>
    public List<ChatPacket> m_chat = new List<ChatPacket>();                     // 互助會聊天紀錄
}
