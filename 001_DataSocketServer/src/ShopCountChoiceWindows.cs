/*
 * Prepares and opens the purchase-count window for one shop item. It caps the count, fills in
 * name, count, total and cost icon, and stores the accept and reject callbacks. When the cap is
 * zero it shows a currency warning instead and stays closed.
 */
using UnityEngine;

public class ShopCountChoiceWindows : CountChoiceWindows
{
	public void Apply( ShopTemplate a_template, int a_curCnt,
	                  MessageResponse a_accept = null, MessageResponse a_reject = null )
	{
		UnitName.SetUp( a_template.m_name );

		// Cap is the smaller of the remaining daily buys (daily amount plus VIPBuyFormula of the
		// VIP limit minus already bought, or 100 with no daily amount) and CoinMod for the cost.
		// Example: daily 5, bonus 2, bought 3, CoinMod 10 gives 4, and maxRedAtCount is true.
		m_max = Mathf.Min( a_template.m_amountDay > 0 ? Formula.VIPBuyFormula( a_template.m_vipLimit ) + a_template.m_amountDay - a_curCnt : 100 , UserProfileManager.Ins.CoinMod( a_template.m_costType, a_template.m_costValue ) );
		maxRedAtCount = ( m_max == ( a_template.m_amountDay > 0 ? Formula.VIPBuyFormula( a_template.m_vipLimit ) + a_template.m_amountDay - a_curCnt : 100 ) );

		if( m_max == 0 )
		{
			WarningSystem.Instance.ShowWarningMessage( TextCategory.SystemMsg, 
			                                          "CHARGE_FAIL", 
			                                          UICommon.CurrencyNotEnough(a_template.m_costType) );
			return;
		}

		m_count = 1;
		m_costeach = a_template.m_costValue;

		Count.text = m_count.ToString();
		Total.text = ( m_count * m_costeach ).ToString();

		UpdateColor();

		TotalIcon.LoadedBindAtlas( UICommon.GetIconDes( a_template.m_costType ) );

		AcceptResponse = a_accept;
		RejectResponse = a_reject;
		gameObject.SetActive( true );
	}
}
