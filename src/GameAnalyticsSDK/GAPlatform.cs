/*
 * Two platform enums; only GAPlatform includes None as its zero default.
 */
namespace GameAnalyticsSDK
{
    public enum GAPlatform
    {
        None,
        iOS,
        Android
    }

    public enum GAPlatformSignUp
    {
        iOS,
        Android
    }
}
