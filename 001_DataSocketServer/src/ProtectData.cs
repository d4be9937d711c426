using System;

/// <summary>
/// Base of the data saved to a .dat file; SVN is the server version the data was synced at, -1 when
/// none has been stored yet.
/// </summary>
[Serializable]
public class ProtectData
{
    public int SVN = -1;
}
