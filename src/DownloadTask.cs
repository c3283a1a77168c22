/*
 * Mutable record of one download's URL, callbacks, error and completion flags, and progress.
 */
using System;
public class DownloadTask
{
    public readonly string URL; 
    public Action OnFinished;
    public Action OnStateChanged;
    public bool isError;
    public bool isComplete;
    public float Progress;
    public DownloadTask(string url)
    {
        URL = url;
    }
}
