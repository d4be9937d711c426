using System;

/// <summary>
/// Binds a texture by its asset paths.
/// </summary>
[Serializable]
public class BindTexture : BindAsset
{
}
