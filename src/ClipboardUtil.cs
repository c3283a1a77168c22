/*
 * Puts an object on the Windows Forms clipboard, using the full name of type T as its format.
 */
using UnityEngine;
using System.Windows.Forms;

public class ClipboardUtil
{
    public static void RecordObject<T>(object obj)
    {
        Clipboard.SetData(typeof(T).FullName,obj);
    }
}
