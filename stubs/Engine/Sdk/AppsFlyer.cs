// Stand-in for the AppsFlyer analytics SDK: records each call in Calls; sends nothing.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static readonly List<string> Calls = new List<string>();
    public static void setAppsFlyerKey(string key) { Calls.Add("setAppsFlyerKey " + key); }
    public static void setAppID(string appId) { Calls.Add("setAppID " + appId); }
    public static void trackAppLaunch() { Calls.Add("trackAppLaunch"); }
}
