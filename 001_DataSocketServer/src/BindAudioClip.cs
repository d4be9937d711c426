using System;

/// <summary>
/// Binds an audio clip by its asset paths.
/// </summary>
[Serializable]
public class BindAudioClip : BindAsset
{
}
