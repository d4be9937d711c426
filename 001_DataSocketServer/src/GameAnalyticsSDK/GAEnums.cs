/*
 * Declares analytics enums with explicit values; error severity rises from 1 to 5.
 */
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Critical = 5,
    }

    public enum GAGender
    {
        Male = 1,
        Female = 2,
    }

    public enum GAPlatform
    {
        None = 0,
        iOS = 1,
        Android = 2,
    }

    /// <summary>
    /// Numbered from 0, unlike GAPlatform, where iOS is 1 and Android 2.
    /// </summary>
    public enum GAPlatformSignUp
    {
        iOS = 0,
        Android = 1,
    }

    public enum GAProgressionStatus
    {
        Start = 1,
        Complete = 2,
        Fail = 3,
    }

    public enum GAResourceFlowType
    {
        Source = 1,
        Sink = 2,
    }
}
