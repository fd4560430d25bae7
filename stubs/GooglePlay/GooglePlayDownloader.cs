// Stand-in for the Google Play expansion-file downloader plugin: reports the app's version.
using UnityEngine;

public static class GooglePlayDownloader
{
    public static string GetVersion() => Application.version;
}
