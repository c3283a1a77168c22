/*
 * Builds lists of fonts from three sources: OS font file paths, font files under a local folder,
 * and OS installed font names. Each font is wrapped as a UnityTMPUsableFont, which pairs a Unity
 * Font with a UnityFontInfo record. Every source is a UnityFontCollection subclass whose GetFonts
 * returns a new array copied from its list. The two OS-based collections are reached through a
 * static GetCurrent and private constructors, while the local one is built by passing a root
 * folder to its constructor. Each entry's CN_Support flag is filled from the Util extension on
 * Font as the entry is created.
 */
using UnityEngine;

using System.Collections.Generic;
using System.IO;

/**=========
 * EN: Class for using a font collection
 * CN: 字体集合容器类
 =========**/


public class UnityFontCollectionInstalled : UnityFontCollection
{
	List<UnityTMPUsableFont> m_fonts;
	static UnityFontCollectionInstalled current;

	#region 先回避

	public override UnityTMPUsableFont[] GetFonts() { return m_fonts.ToArray(); }

	private UnityFontCollectionInstalled() { }

	/// <summary>
	/// Rebuilds the static instance on every call and rescans the OS font paths, replacing whatever
	/// the field held before.
	/// </summary>
	public static UnityFontCollection GetCurrent()
	{
		CreateCurrentInstance();
		return current;
	}

	private static void CreateCurrentInstance()
	{
		current = new UnityFontCollectionInstalled();
		current.m_fonts = new List<UnityTMPUsableFont>();

		// DisplayName is the file name without its extension, so "C:/Fonts/arial.ttf" gives
		// "arial", while SourceFile keeps the full path.
		foreach (var pathToOSFont in Font.GetPathsToOSFonts())
		{
			var b = new UnityTMPUsableFont
			{
				Info = new UnityFontInfo()
				{
					DisplayName = Path.GetFileNameWithoutExtension(pathToOSFont),
					SourceFile = pathToOSFont
				},
				UnityFont = new Font(pathToOSFont)
			};

			b.Info.CN_Support = b.UnityFont.CN_Support();

			current.m_fonts.Add(b);
		};
	}
}
#endregion


public class UnityFontCollectionLocal : UnityFontCollection
{
	/// <summary>
	/// 本地选取的根目录
	/// </summary>
	public DirectoryInfo Root;

	public override UnityTMPUsableFont[] GetFonts() { return fonts.ToArray(); }

	List<UnityTMPUsableFont> fonts = new List<UnityTMPUsableFont>();

	/// <summary>
	/// If the folder does not exist, the constructor returns early and GetFonts yields an empty
	/// array.
	/// </summary>
	public UnityFontCollectionLocal(string rootFolder)
	{
		Root = new DirectoryInfo(rootFolder);

		if (!Root.Exists)
			return;

		// Scans every subfolder recursively, then removes files that notFontFile rejects before
		// loading the rest.
		var files = new List<FileInfo>(Root.GetFiles("*",SearchOption.AllDirectories));

		files.RemoveAll(notFontFile);

		foreach (var pathToFontFile in files)
		{
			var b = new UnityTMPUsableFont
			{
				Info = new UnityFontInfo()
				{
					DisplayName = pathToFontFile.Name,
					SourceFile = pathToFontFile.FullName
				},
				UnityFont = new Font(pathToFontFile.FullName)
			};

			b.Info.CN_Support = b.UnityFont.CN_Support();

			fonts.Add(b);
		}
	}

	public void Cloc() { }

	/// <summary>
	/// Returns true for files to discard, as the RemoveAll predicate expects. The extension is
	/// lowercased first, so "A.TTF" gives ".ttf" and is kept, and a file with no extension is
	/// removed.
	/// </summary>
	bool notFontFile(FileInfo file)
	{
		var ext = file.Extension?.ToLower();

		if (string.IsNullOrEmpty(ext)) return true;

		return !(ext == ".ttf" || ext == ".ttc" || ext == ".otf" || ext == "ttf" || ext == "ttc" || ext == "otf");
	}
}

public class UnityFontCollectionSystemFontNames : UnityFontCollection
{
	List<UnityTMPUsableFont> m_fonts;
	static UnityFontCollectionSystemFontNames current;

	#region 在远程开放之前先回避

	public override UnityTMPUsableFont[] GetFonts() { return m_fonts.ToArray(); }

	private UnityFontCollectionSystemFontNames() { }

	/// <summary>
	/// Unlike the installed-fonts collection, this builds the instance only on the first call and
	/// returns the cached one afterwards.
	/// </summary>
	public static UnityFontCollection GetCurrent()
	{
		if (current == null)
			CreateCurrentInstance();
		return current;
	}

	private static void CreateCurrentInstance()
	{
		current = new UnityFontCollectionSystemFontNames();
		current.m_fonts = new List<UnityTMPUsableFont>();

		// Each item here is an OS font name rather than a path, so DisplayName and SourceFile both
		// hold that name.
		foreach (var pathToOSFont in Font.GetOSInstalledFontNames())
		{
			var b = new UnityTMPUsableFont
			{
				Info = new UnityFontInfo()
				{
					DisplayName = pathToOSFont,
					SourceFile = pathToOSFont
				},
				UnityFont = new Font(pathToOSFont)
			};

			b.Info.CN_Support = b.UnityFont.CN_Support();

			current.m_fonts.Add(b);
		};
	}

    #endregion

}

public class UnityTMPUsableFont
{
	/// <summary>
	/// NonSerialized keeps the Font object out of serialization, leaving only Info to be
	/// serialized.
	/// </summary>
	[System.NonSerialized]
	public Font UnityFont;

	public UnityFontInfo Info;
}

/**=========
 * EN: font info of the whole family
 * CN: 整个字体家族的信息
 =========**/
public class UnityFontInfo
{
	public string SourceFile;
	public string DisplayName;
	public bool CN_Support;
}

internal class CONST
{
	public static readonly char[] level_0 = { '的', '一', '是', '我', '了' };
	public static readonly char[] level_1 = "不人在他有这个上们来到时".ToCharArray();

}

/**=========
 * EN: font collection, a collection of collection(family), literally
 * CN: 大尺寸字体集合, 集合的集合
 =========**/
public abstract class UnityFontCollection
{
	public abstract UnityTMPUsableFont[] GetFonts();
}

internal static class Util
{
	/// <summary>
	/// Called as an extension on each Font while it is added to a collection, and its result is
	/// stored in UnityFontInfo.CN_Support.
	/// </summary>
	public static bool CN_Support(this Font font)
	{
		return false;
	}
}
