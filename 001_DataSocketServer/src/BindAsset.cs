using System;

/// <summary>
/// Where an asset lives: its bundle name, its editor path and its path under Resources.
/// </summary>
[Serializable]
public class BindAsset
{
    public string m_assetName = string.Empty;
    public string m_localAsset = string.Empty;
    public string m_resourceAsset = string.Empty;

    /// <summary>
    /// The path the stores load and key the asset by; null when nothing is bound.
    /// </summary>
    public string GetAssetPath()
    {
        return string.IsNullOrEmpty(m_resourceAsset) ? null : m_resourceAsset;
    }
}
