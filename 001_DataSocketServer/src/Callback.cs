/// <summary>
/// Declares a callback that receives one bool and returns nothing.
/// </summary>
public delegate void BoolCallback( bool value );
