/*
 * Declares the delegate types used to pass handlers for objects, integers, server responses,
 * timeouts, billing results and skill launches; none holds logic itself.
 */
using UnityEngine;

public delegate void GameObjectCallback(GameObject gameObj);
public delegate void HitNumberCallback(HitNumber obj);
public delegate void Int2Callback(int value1, int value2);
public delegate void IntCallback(int value);
public delegate void ItemTemplateCallback(ItemTemplate template);
public delegate void MarqueeItemCallback(MarqueeItem obj);
public delegate void MobCallback(MonsterUI mob);
/// <summary>
/// ToMobDmg is a struct, so each handler gets a copy and its changes don't reach the caller.
/// </summary>
public delegate void MobDisplayDmgCallback(ToMobDmg dmg);
public delegate void PlugInit(GameObject plugObj, object[] others);
public delegate void RequestTimeout(string errorText);
public delegate void ResponseCallback(string jsonString);
/// <summary>
/// displayTwinkle and animShow are ref, so a handler's writes are visible to the caller after the
/// call.
/// </summary>
public delegate void TryLaunch(int templateId, PSNote timing, HeroParam owner, ref bool displayTwinkle, ref bool animShow);
public delegate void UIMenuItemCallback(UIMenuItem item);
public delegate void UNOCallback(UNOData data);
public delegate void billingCBFunc(BillingCode a_Code, string a_Msg);
