/*
 * Loads a character from an asset bundle file into a VisionCharacter and CharacterObject, either
 * at once through loadFile or in the background through AsyncLoadAndDeploy. Both paths pass every
 * asset in the bundle to the handler the factory picks for it, and that handler fills this object.
 * They then run onCharacterDataLoaded to fill in missing names, descriptions and options, and
 * unload the bundle while keeping its assets. Each finished load is registered in AssetDatabase
 * under its hash, and the async path returns an entry that is already registered instead of
 * loading the same file twice.
 */
using System;
using System.IO;
using UnityEngine;
using v3dCharacter.Character;
using TalbevikCor.Unity;
using static Vision.MovieDirector.Editor;

public class ResourceContentCharacterRawFile : ResourceContentCharacter
{
    private CharacterObject m_Character;
    private VisionCharacter m_CharacterData;
    private string sourceMD5;
    private ContentSourceRawFile rawFile;

    public override CharacterObject Character { get { return m_Character; } }
    public override VisionCharacter CharacterData { get { return m_CharacterData; } }
    public string FileGUID { get { return sourceMD5; } }
    public override ContentSource Source { get { return rawFile; } }

    /// <summary>
    /// 加载时调用
    /// </summary>
    internal void loadFile(string fileName)
    {
        // The hash field and sourceMD5 both take the value ProjectSaver returns for the file name,
        // so the registration at the end uses that value as its key.
        hash = sourceMD5 = ProjectSaver.AppendSourceByFileName(fileName);
        rawFile = new ContentSourceRawFile(sourceMD5);
        var bundle = AssetBundle.LoadFromFile(fileName);
        var assets = bundle.LoadAllAssets();
        m_CharacterData = new VisionCharacter();
        // Both objects are created before the handlers run, since each handler receives this
        // instance and may write into them.
        m_Character = new CharacterObject();
        foreach (var item in assets)
        {
            var handler = VisionCharacterFactory.Util.GetHandler(item);
            if (handler != null)
                handler.Handle(item, this);
        }

        // Runs after all handlers, so its defaults only fill what the bundle's assets left empty.
        onCharacterDataLoaded(this);

        // Unload(false) frees the bundle but keeps the assets already loaded from it.
        bundle.Unload(false);

        //这个文件已经过得解决
        AssetDatabase.MarkLoadedAsset(hash, this);
    }

    /// <summary>
    /// Returns the file's MD5 from CryptographyUtil, or an empty string when no file exists at that
    /// path.
    /// </summary>
    internal static string computeFileHash(string fileName)
    {
        if (File.Exists(fileName))
        {
            return CryptographyUtil.GetMD5(fileName);
        }
        return string.Empty;
    }

    internal static void AsyncLoadAndDeploy(string fileName, Action<ResourceContentCharacterRawFile> callback)
    {

        if (File.Exists(fileName))
        {
            var hash = computeFileHash(fileName);

            // A file whose hash is already registered is handed to the callback at once and is not
            // reloaded.
            if(AssetDatabase.Contains<ResourceContentCharacterRawFile>(hash))
            {
                var content = AssetDatabase.GetByGuid<ResourceContentCharacterRawFile>(hash);

                callback.Invoke(content);
                return;
            }

            System.Threading.Thread.Sleep(10);
            var bundle = AssetBundle.LoadFromFileAsync(fileName);
            // Character and source are set up now, and CharacterData is only created once the
            // bundle finishes loading.
            var file = new ResourceContentCharacterRawFile();
            file.hash = hash;
            file.sourceMD5 = ProjectSaver.AppendSourceByFileName(fileName);
            file.rawFile = new ContentSourceRawFile(file.sourceMD5);
            file.m_Character = new CharacterObject();
            // Refreshes the progress bar from the bundle request's progress while the request is
            // watched.
            CoroutineHelper.Watch(bundle, () => {
                Utility.DisplayProgressBar("加载角色中...", "加载角色中...", bundle.progress);
            });
            // Runs when the async request completes and does the same handler pass and defaults as
            // loadFile, then clears the progress bar, invokes the callback and only after that
            // registers the file.
            bundle.completed += (ao) => {
                var abundle = bundle.assetBundle;
                var assets = abundle.LoadAllAssets();
                file.m_CharacterData = new VisionCharacter();
        
                foreach (var item in assets)
                {
                    var handler = VisionCharacterFactory.Util.GetHandler(item);
                    if (handler != null)
                        handler.Handle(item, file);
                }

                onCharacterDataLoaded(file);

                abundle.Unload(false);
                Utility.ClearProgressBar();
                // 加载完后再执行回调
                callback.Invoke(file);

                //这个文件已经过得解决
                AssetDatabase.MarkLoadedAsset(hash, file);
            };
        }
        else
        {
            // A missing path throws at once instead of calling the callback.
            throw new Exception("找不到路径:" + fileName + " 或者该文件不是角色对象");
        }
    }

    /// <summary>
    /// Fills defaults into the character's data object, so later code finds a name, at least one
    /// description and one selection entry per description.
    /// </summary>
    private static void onCharacterDataLoaded(ResourceContentCharacterRawFile file)
    {
        //检查角色对象数据是否正确
        if (file.Character == null)
        {
            TalbevikDebug.LogException(new Exception("角色核心数据不能为空:File.Character"));
        }

        //角色数据
        var cd = file.Character?.m_data_obj;

        // When the character has no data object, a fresh CharacterDataObject is created here and
        // attached at the end.
        if (cd == null)
        {
            cd = ScriptableObject.CreateInstance<CharacterDataObject>();
        }
        
        if (string.IsNullOrEmpty(cd.Name))
        {
            // The default name uses the low 16 bits of the current tick count, a number from 0 to
            // 65535, as its suffix.
            cd.Name = string.Format("角色_{0}", DateTime.Now.Ticks & 0xFFFF);
        }

        if (cd.CharacterDesciptions == null || cd.CharacterDesciptions.Length == 0)
        {
            cd.CharacterDesciptions = new string[] { cd.Name };
        }

        // Selections are rebuilt when there are fewer of them than descriptions. With 3
        // descriptions and 2 selections, all of them are replaced by 3 new options with empty
        // hidden and shown lists, and the old entries are discarded.
        if (cd.CharacterSelections == null || cd.CharacterSelections.Length < cd.CharacterDesciptions.Length)
        {
            int count = cd.CharacterDesciptions.Length;
            cd.CharacterSelections = new CharacterOptions[count];
            for (int i = 0; i < count; i++)
            {
                cd.CharacterSelections[i] = new CharacterOptions
                {
                    Hiden = new string[0],
                    Shown = new string[0],
                };
            }
        }
        file.Character.m_data_obj = cd;
    }
}
