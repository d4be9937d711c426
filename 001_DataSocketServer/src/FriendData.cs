/// <summary>
/// Serializable ProtectData subtype with no fields of its own, used as FriendDataManager's data
/// type.
/// </summary>
[System.Serializable]
public class FriendData : ProtectData {
}
