/// <summary>
/// Serializable card filter setting that pairs a filter kind with name descriptors and with lists
/// of positions, target positions and delays; CardFilterType lists the filter kinds.
/// </summary>
[System.Serializable]
public struct CardFilterSetting {
    public CardFilterType type;
    public System.Collections.Generic.List<DesName> names;
	
	public System.Collections.Generic.List<UnityEngine.Vector3> m_pos;
	public System.Collections.Generic.List<UnityEngine.Vector3> m_pos_to;
	public System.Collections.Generic.List<float> m_delay;
}
public enum CardFilterType {
    Party,
    Faith,
    Rank,
    Inborn,
    CType,
    Race,
	Equip,
	Template,
    Full,
}
