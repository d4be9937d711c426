/// <summary>
/// Callback taking an aura owner and a template id, and returning nothing.
/// </summary>
public delegate void CancelAura( HeroParam owner, int templateId );
