/// <summary>
/// Callback signatures for an asset lookup by type, a log string, and a position and rotation pair.
/// </summary>
internal delegate TelvarelAsset TelvarelAssetProvider(EvravelAssetType type);

public delegate void AudioMixLogHandler(string value);

public delegate void DeployHelperCallback(UnityEngine.Vector3 position, UnityEngine.Quaternion rotation);
