/// <summary>
/// Callback that takes any number of object arguments through params.
/// </summary>
public delegate void EventCallback( params object[] objs );
