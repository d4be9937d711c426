using System;

/// <summary>
/// Binds an atlas by its asset paths.
/// </summary>
[Serializable]
public class BindAtlas : BindAsset
{
}
