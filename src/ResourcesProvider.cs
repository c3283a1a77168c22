/// <summary>
/// 资源的来源 (本地, 网络, 在线素材库); Editor.Resource 把所有来源的结果合在一起.
/// </summary>
public interface ResourcesProvider
{
    /// <summary>
    /// Generic lookup by content type. Each typed getter below returns one fixed content type.
    /// </summary>
    T[] Get<T>() where T : ResourceContent;
    /// <summary>
    /// Non-generic form, used when the content type is known only at runtime.
    /// </summary>
    ResourceContent[] Get(System.Type t);
    ResourceContentObject[] Get3DObjects();
    ResourceContentAudio[] GetAudios();
    ResourceContentCharacter[] GetCharacters();
    ResourceContentFontPreset[] GetFontPresets();
    ResourceContentParticle[] GetParticles();
    ResourceContentScene[] GetScenes();
    ResourceContentSubtitle[] GetSubtitles();
    ResourceContentText[] GetTexts();
}
