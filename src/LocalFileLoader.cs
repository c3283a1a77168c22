/*
 * Loads all bytes of a file at a path fixed at construction, either directly or on a thread-pool
 * task that passes them to a callback, giving null when the file is absent.
 */
using System;
using System.Threading.Tasks;
using System.IO;

public class LocalFileLoader : IDataLoader
{


    private string fileName;
    private bool exist{ get => File.Exists(fileName); }

    public byte[] LoadData()
    {
        if (! exist)
            return null;
        return File.ReadAllBytes(fileName);
    }

    public void LoadDataAsync(Action<byte[]> onLoadFinished)
    {
        if (! exist)
        {
            // A missing file invokes the callback at once on the caller's thread; otherwise it
            // runs later on a pool thread.
            onLoadFinished.Invoke(null);
        }
        else
        {
            Task.Run(()=>
            {
                var bytes = File.ReadAllBytes(fileName);
                onLoadFinished.Invoke(bytes);
            });
        }
    }

    public LocalFileLoader(string fileName)
    {
        this.fileName = fileName;
    }

}
