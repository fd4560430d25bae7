// Stand-in for the AdColony SDK: configuring works, but no video is ever available in a zone.
using System;

public static class AdColony
{
    public static bool configured { get; private set; }

    public static event Action<bool> OnVideoFinished;

    public static void Configure(string version, string appId, params string[] zoneIds) => configured = true;

    public static bool IsVideoAvailable(string zoneId) => false;

    public static bool ShowVideoAd(string zoneId) => false;
}
