/// <summary>
/// Build version and platform as the server and the store want them.
/// </summary>
public static class ApplicationInfo
{
    public const int VERSION = 1;

#if UNITY_IPHONE
    public static string GetOSType() { return "ios"; }
    public static int GetOSTypeInt() { return 2; }
    public static string GetSuffix() { return ".ios"; }
#else
    public static string GetOSType() { return "android"; }
    public static int GetOSTypeInt() { return 1; }
    public static string GetSuffix() { return string.Empty; }
#endif
}
