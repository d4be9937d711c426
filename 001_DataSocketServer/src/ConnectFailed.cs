/// <summary>
/// Callback that takes an error text string and returns nothing.
/// </summary>
public delegate void ConnectFailed(string errorText);
