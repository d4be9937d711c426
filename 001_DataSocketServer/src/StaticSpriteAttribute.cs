/*
 * A Unity PropertyAttribute that stores an atlas path on a field for a property drawer to read.
 */
using UnityEngine;

public class StaticSpriteAttribute : PropertyAttribute
{
    public string atlasPath;

    public StaticSpriteAttribute(string atlasPath)
    {
        this.atlasPath = atlasPath;
    }
}
