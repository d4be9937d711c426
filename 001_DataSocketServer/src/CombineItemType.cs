/// <summary>
/// Five combine item kinds, from ParamValue (0) through Special (4).
/// </summary>
public enum CombineItemType {
	ParamValue,
	ReduceTime,
	AssignStat,
	Passive,
	Special,
}
