/// <summary>
/// Comparison that takes two T values plus an extra T2 argument and returns an int.
/// </summary>
public delegate int Comparison3<T, T2>( T x, T y, T2 z );
