// Stand-in for the Google Play expansion-file (OBB) downloader plugin: a device service, not rebuilt.
// No external storage here, so the expansion path is null unless the host gives one.
public static class GooglePlayDownloader
{
    public static string ExpansionFilePath;
    public static bool MainObbPresent;
    public static int FetchCount;

    static GooglePlayDownloader() { UnityEngine.Host.Cleared += () => { ExpansionFilePath = null; MainObbPresent = false; FetchCount = 0; }; }

    public static string GetExpansionFilePath() { return ExpansionFilePath; }
    public static string GetMainOBBPath(string expansionFilePath) { return MainObbPresent && expansionFilePath != null ? expansionFilePath + "/main.obb" : null; }
    public static void FetchOBB() { FetchCount++; }
}
