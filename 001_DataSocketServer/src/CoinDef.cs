/// <summary>
/// CASH is 0; values follow declaration order, so don't reorder.
/// </summary>
public enum CoinDef
{
	CASH,
	GAME,	// 小錢幣
	SHOP,	// 可能不用了
	AP,
	FP,
	KP,
	TP,		// 體力
	PP,		
	Soul,	// 靈魂 武器養成用
	Iron,	// 精鍊 武器養成用
}
