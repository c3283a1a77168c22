/*
 * Small serializable data structs for borders, three-state colors, property prefabs and font
 * materials, plus DEVMODE, a managed mirror of the Win32 display settings structure for native
 * calls.
 */
using System;
using System.Runtime.InteropServices;

[Serializable]
public struct BorderTD
{
    public float top;
    public float bottom;
}

[Serializable]
internal struct ColorBlock3State
{
    public UnityEngine.Color Normal;
    public UnityEngine.Color Enter;
    public UnityEngine.Color Hold;
}

public struct DEVMODE
{
    /// <summary>
    /// Both buffers hold 32 characters; with ByValTStr each string is marshaled inline at that
    /// fixed size, and a longer string is cut short.
    /// </summary>
    private const int CCHDEVICENAME = 32;
    private const int CCHFORMNAME = 32;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)]
    public string dmDeviceName;
    /// <summary>
    /// Field order and types set the marshaled layout, so moving, adding or retyping any field
    /// shifts every later one.
    /// </summary>
    public short dmSpecVersion;
    public short dmDriverVersion;
    public short dmSize;
    public short dmDriverExtra;
    public int dmFields;
    public int dmPositionX;
    public int dmPositionY;
    public System.Windows.Forms.ScreenOrientation dmDisplayOrientation;
    public int dmDisplayFixedOutput;
    public short dmColor;
    public short dmDuplex;
    public short dmYResolution;
    public short dmTTOption;
    public short dmCollate;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHFORMNAME)]
    public string dmFormName;
    public short dmLogPixels;
    public int dmBitsPerPel;
    public int dmPelsWidth;
    public int dmPelsHeight;
    public int dmDisplayFlags;
    public int dmDisplayFrequency;
    public int dmICMMethod;
    public int dmICMIntent;
    public int dmMediaType;
    public int dmDitherType;
    public int dmReserved1;
    public int dmReserved2;
    public int dmPanningWidth;
    public int dmPanningHeight;
}

[Serializable]
public struct DynamicPropertyPrefab
{
    public string Type;
    public TalbevikCor.PropertyDrawer Drawer;
}

[Serializable]
internal struct FontMaterialInfo
{
    public string StyleName;
    public string tags;
    public string thumbnail;
}
