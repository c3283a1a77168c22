/*
 * Static Log, Open and Close calls for a progress display; each body is empty, so a call does
 * nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ProcessDebuger
{
    public static void Log(float process, string log)
    {

    }
    public static void Close()
    {
    }

    public static void Open()
    {
    }
}
