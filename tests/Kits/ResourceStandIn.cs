// Starts the resource stand-in (stubs/Servers/ResourceServer) on a temporary folder that the test fills, and
// points the settings at it (TelvarelAsset.Server, VISION_RESOURCE_SERVER, VISION_UPDATE_SERVER) until disposed.
using System;
using System.IO;
using VisionServer;

sealed class ResourceStandIn : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    readonly ResourceServer server;
    readonly string oldServer = TelvarelAsset.Server;
    readonly string oldResource = Environment.GetEnvironmentVariable(ServerAddress.ResourceVariable), oldUpdate = Environment.GetEnvironmentVariable(ServerAddress.UpdateVariable);
    public string Address => server.Address;

    // each file as "<path in the folder>" (its text is its name) or "<path>=<text>"
    public ResourceStandIn(params string[] files)
    {
        foreach (var f in files)
        {
            int eq = f.IndexOf('=');
            Put(eq < 0 ? f : f.Substring(0, eq), eq < 0 ? Path.GetFileName(f) : f.Substring(eq + 1));
        }
        server = new ResourceServer(Folder);
        TelvarelAsset.Server = server.Address + "client/resource/";
        Environment.SetEnvironmentVariable(ServerAddress.ResourceVariable, server.Address);
        Environment.SetEnvironmentVariable(ServerAddress.UpdateVariable, server.Address);
    }

    public string Put(string path, string text)
    {
        var file = Path.Combine(Folder, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
        return file;
    }

    public void Dispose()
    {
        TelvarelAsset.Server = oldServer;
        Environment.SetEnvironmentVariable(ServerAddress.ResourceVariable, oldResource);
        Environment.SetEnvironmentVariable(ServerAddress.UpdateVariable, oldUpdate);
        server.Dispose();
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}
