/*
 * Downloads the bytes at the constructor's URL, blocking, with a new WebClient on each call.
 */
using UnityEngine;
using System.Net;

public partial class NetworkResourceGetter : IDataLoader
{
    
    private string url;
    public byte[] LoadData()
    {
        WebClient client = new WebClient();
        return client.DownloadData(url);
    }

    public NetworkResourceGetter(string url)
    {
        this.url = url;
    }
}
