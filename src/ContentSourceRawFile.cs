/*
 * Resolves content from a guid. The current scene's link for that guid supplies an md5, which
 * returns existing character raw-file content from AssetDatabase, or else a new instance loaded
 * from the link's original file name. An empty guid or a missing link returns null.
 */
using UnityEngine;
using static Vision.MovieDirector.Editor;

public class ContentSourceRawFile : ContentSource
{
    public string guid;
    /// <summary>
    /// Parameterless constructor used by CreateWithJson.
    /// </summary>
    public ContentSourceRawFile()
    {
    }
    public ContentSourceRawFile(string guid)
    {
        this.guid = guid;
    }

    protected override void SetJson(string json)
    {
        // Parses into a temporary instance and copies only the guid.
        var thiso = json.ToObject<ContentSourceRawFile>();
        this.guid = thiso.guid;
    }

    public override string Type => nameof(ContentSourceRawFile);

    public override ResourceContent GetContent()
    {
        if(string.IsNullOrEmpty(guid))
        {
            TalbevikDebug.LogError("GUID is null , not an league content source.");
            return null;
        }
        var link = AssetDatabase.CurrentScene.GetLink(guid);
        if(link != null)
        {
            var md5 = link.md5;

            if(AssetDatabase.Contains<ResourceContentCharacterRawFile>(md5))
            {
                return AssetDatabase.GetByGuid< ResourceContentCharacterRawFile>(md5);
            }
            else
            {
                var rawFile = new ResourceContentCharacterRawFile();
                rawFile.loadFile(link.originFileName);
                return rawFile;
            }
        }
        else
        {
            TalbevikDebug.LogEditor("UNABLE GET RAW : " + guid, Color.red);
        }
        return null;
    }
}
