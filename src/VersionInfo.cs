/*
 * Asks the update server for the latest editor version and passes the result to a callback. An
 * empty reply calls the error callback instead. A reply that fails to parse still reaches
 * onGetNewVersion, as a default detail carrying the running version and no updates, so the caller
 * sees no newer version.
 */
using System;

public static class VersionInfo
{
    public class VersionDetail
    {
        public Vision.Module.VisionEditorVersion version;
        public bool forceUpdate;
        public string [] Updates;
        public VersionDetail()
        {
            version = new Vision.Module.VisionEditorVersion();
            Updates = new string[] { };
    }
    }
    private static string root = ServerAddress.Update("http://files.vision.example/vision3d/upgrade/");
    private static Vision.Module.VisionEditorVersion version => VisionApp.Version;

    public static void CheckUpgrade(Action<VersionDetail> onGetNewVersion, Action onErrorGetVersion)
    {
        DownloadHelper.DownloadJsonAsync(root + "latest-editor", json => {
            if (string.IsNullOrEmpty(json))
            {
                onErrorGetVersion?.Invoke();
                return;
            }
            var obj = new VersionDetail();
            try
            {
                obj = LitJson.JsonMapper.ToObject<VersionDetail>(json);
            }
            catch(Exception error)
            {
                obj.version = version;
            }
            onGetNewVersion?.Invoke(obj);
        });

    }
}
