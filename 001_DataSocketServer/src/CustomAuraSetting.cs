using System;
using System.Collections.Generic;

/// <summary>
/// A custom aura's work: at each `timing` note the effects run, in list order, for the hero that
/// made the aura.
/// </summary>
[Serializable]
public class CustomAuraSetting
{
    public PSNote timing;
    public List<InstantEffect> effects;
}
