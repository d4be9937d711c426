using UnityEngine;

/// <summary>
/// The one shared store of atlases.
/// </summary>
public class AtlasStore : ResStore<UIAtlas>
{
    public static readonly AtlasStore Instance = new AtlasStore();
}
