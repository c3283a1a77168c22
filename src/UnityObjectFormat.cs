/*
 * Serializable containers describe a packaged object: its type, extension, thumbnail, XML
 * configuration and file bytes, plus a manifest of bundle names, dependency maps and hashes stored
 * as plain strings.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PRIDARELUnityObject
{
	public string Type { get; set; }
	public string Extension { get; set; }
	public AssetBundleManifestv3d manifest { get; set; }
	/// <summary>
	/// Xml file that contains all actions,renderers and plugins configuration.
	/// </summary>
	public string xmlConfiguration { get; set; }
	public byte[] thumnail { get; set; }
	/// <summary>
	/// File encoded in a byte Array.
	/// </summary>
	public byte[] data {get;set;}
}

[Serializable]
public class AssetBundleManifestv3d
{
	public string[] AllAssetBundles { get; set; }
	public string[] AllAssetBundlesWithVariant { get; set; }
	public Dictionary<string, string[]> AllDependencies { get; set; }
	public Dictionary<string, string[]> DirectDependencies { get; set; }
	public Dictionary<string, Hash128v3d> AssetBundleHash { get; set; }
}

[Serializable]
public struct Hash128v3d
{
	public Hash128v3d(string hash)
	{
		this.hash = hash;
	}
	public string hash { get; set; }
	/// <summary>
	/// The two implicit conversions let a string stand wherever a Hash128v3d is expected and back,
	/// so a default instance converts to a null string.
	/// </summary>
	public static implicit operator Hash128v3d(string hash)
	{
		return new Hash128v3d(hash);
	}
	public static implicit operator string(Hash128v3d hash)
	{
		return hash.hash;
	}
}
