using UnityEngine;

/// <summary>
/// The one shared store of textures.
/// </summary>
public class TextureStore : ResStore<Texture>
{
    public static readonly TextureStore Instance = new TextureStore();
}
