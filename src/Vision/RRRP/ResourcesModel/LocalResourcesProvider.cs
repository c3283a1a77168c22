/*
 * Builds the local resource catalogue from folders under Data_RT/ and creates any folder that is
 * missing. The constructor calls ReloadLocalResources, which fills typed lists for scenes, audio,
 * particles and font presets, and a type-keyed map, otherContents, for textures and model files.
 * Scenes, audio, particles and model files are scanned only when UsingLargeLocalRes is true, while
 * font presets and textures are always scanned. Typed getters return array copies of their lists,
 * and Get and Get<T> read otherContents by the type's full name.
 */
using System.Collections.Generic;
using System.IO;
using Debug = UnityEngine.Debug;
using System;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using System.Threading.Tasks;
using MediaInfoLib;
using LitJson;
using System.Linq;
namespace Vision.RRRP.ResourcesModel
{
    public class LocalResourcesProvider : ResourcesProvider
    {
        List<ResourceContentScene> Scenes;
        List<ResourceContentCharacter> Characters;
        List<ResourceContentAudio> AudioClips;
        List<ResourceContentFontPreset> fontPresets;
        List<ResourceContentParticle> Particles;
        /// <summary>
        /// Holds extra content lists keyed by a type name; Get(Type) adds an empty list for any
        /// name it does not find.
        /// </summary>
        Dictionary<string, List<ResourceContent>> otherContents = new Dictionary<string, List<ResourceContent>>();
        /// <summary>
        /// Root folder for all local resources; because the path is relative, it resolves against
        /// the process working directory.
        /// </summary>
        internal static string directory = "Data_RT/";
        const string infoExt = ".info";
        /// <summary>
        /// Audio metadata is stored beside each clip as "&lt;clip&gt;.ogg.info", written by
        /// AddAudiosFrom.
        /// </summary>
        const string audioInfoExt = ".ogg.info";
        const string audioType = ".ogg";

        /// <summary>
        /// Controls whether ReloadLocalResources scans scenes, audio, particles and model files.
        /// </summary>
        bool UsingLargeLocalRes = false;
        public LocalResourcesProvider()
        {
            Scenes = new List<ResourceContentScene>();
            Characters = new List<ResourceContentCharacter>();
            AudioClips = new List<ResourceContentAudio>();
            fontPresets = new List<ResourceContentFontPreset>();
            Particles = new List<ResourceContentParticle>();

            // The lists must exist before this call because the reload appends to them.
            ReloadLocalResources();
        }

        public ResourceContentObject[] Get3DObjects()
        {
            return new ResourceContentObject[0];
        }

        public ResourceContentAudio[] GetAudios()
        {
            // ToArray gives callers a copy, so they cannot change the provider's list.
            return AudioClips.ToArray();
        }

        public ResourceContentCharacter[] GetCharacters()
        {
            return Characters.ToArray();
        }

        public ResourceContentParticle[] GetParticles()
        {
            return Particles.ToArray();
        }

        public ResourceContentScene[] GetScenes()
        {
            return Scenes.ToArray();
        }

        public ResourceContentSubtitle[] GetSubtitles()
        {
            return new ResourceContentSubtitle[0];
        }
        public ResourceContentFontPreset[] GetFontPresets()
        {
            return fontPresets.ToArray();
        }

        public ResourceContentText[] GetTexts()
        {
            return new ResourceContentText[0];
        }

        /// <summary>
        /// Makes sure every category folder exists, then scans them. The lists are appended to and
        /// never cleared here, so calling this again on the same instance adds the same entries a
        /// second time.
        /// </summary>
        public void ReloadLocalResources()
        {
            DirectoryInfo dcharacters = new DirectoryInfo(directory + "Characters");
            DirectoryInfo dscenes = new DirectoryInfo(directory + "Scenes");
            DirectoryInfo dobjects = new DirectoryInfo(directory + "Objects");
            DirectoryInfo dtexts = new DirectoryInfo(directory + "Texts");
            DirectoryInfo daudios= new DirectoryInfo(directory + "Audios");
            DirectoryInfo dparticles = new DirectoryInfo(directory + "Particles");
            DirectoryInfo dsubtitles = new DirectoryInfo(directory + "Subtitles");

            //create dirs if the paths not exist
            if (!dcharacters.Exists)
            {
                dcharacters.Create();
            }
            if (!dscenes.Exists)
            {
                dscenes.Create();
            }
            if (!dobjects.Exists)
            {
                dobjects.Create();
            }
            if (!dtexts.Exists)
            {
                dtexts.Create();
            }
            if (!daudios.Exists)
            {
                daudios.Create();
            }

            if (!dparticles.Exists)
            {
                dparticles.Create();
            }

            if (!dsubtitles.Exists)
            {
                dsubtitles.Create();
            }


            if (UsingLargeLocalRes) { 
                AddScenesFrom(dscenes);

                AddAudiosFrom(daudios);

                AddParticles(dparticles);

                //add file identity
                AddFileIdentify(dobjects);
            }

            // These two scans run whatever the value of UsingLargeLocalRes.
            AddFontPresets();
            LoadSceneTextures(); 
        }

        /// <summary>
        /// Registers every .fbx file under the folder and its subfolders as a
        /// ResourceContentObjectFile; ToLower makes the extension match case-insensitive.
        /// </summary>
        private void AddFileIdentify(DirectoryInfo root)
        {
            var list = new List<FileInfo>(root.GetFiles("*", SearchOption.AllDirectories));
            list = list.FindAll(info => string.Equals(Path.GetExtension(info.Name).ToLower(), ".fbx"));
            var typeName = typeof(ResourceContentObjectFile).Name;

            if (!otherContents.ContainsKey(typeName))
                otherContents.Add(typeName, new List<ResourceContent>());

            var contentList = otherContents[typeName];

            foreach (var file in list)
                contentList.Add(new ResourceContentObjectFile(file.FullName));

            
        }

        void LoadSceneTextures()
        {
            // The Textures folder is created when missing, so GetFiles finds an existing directory.
            DirectoryInfo dtextures = new DirectoryInfo(directory + "Textures");
            if (!dtextures.Exists)
            {
                dtextures.Create();
            }
            // Only .meta files are read, and each one yields one texture entry per element of its
            // cuts.
            FileInfo[] infos = dtextures.GetFiles("*.meta",SearchOption.AllDirectories);
            
            // The key is FullName, which is the key Get(Type) looks up, so
            // Get<ResourceContentTexture>() returns these entries.
            var typeName = typeof(ResourceContentTexture).FullName;
            if(!otherContents.ContainsKey(typeName))
                otherContents.Add(typeName, new List<ResourceContent>());

            var contentList = otherContents[typeName];

            foreach (var fileInfo in infos)
            {
                var contents = LoadTextureByMeta(fileInfo);
                contentList.AddRange(contents);
            }
        }

        /// <summary>
        /// 加载图片
        /// </summary>
        private ResourceContentTexture[] LoadTextureByMeta(FileInfo fileInfo)
        {
            // Builds one texture entry per cut, named by the cut's key; an empty cuts collection
            // yields an empty array.
            TextureMeta meta = new TextureMeta(fileInfo.FullName);
            string guid = "";

            List<ResourceContentTexture> cts = new List<ResourceContentTexture>();

            foreach (var item in meta.cuts)
            {
                cts.Add(new ResourceContentTexture() { DisplayName= item.Key, texture= item.Value, TextureID = guid});
            }
            

            return cts.ToArray();
        }

        /// <summary>
        /// Treats every file in the folder tree as a particle bundle except those ending in
        /// .manifest, .png, .gif, .mp4 or .info; the checks are case-sensitive, so "x.PNG" would be
        /// added.
        /// </summary>
        private void AddParticles(DirectoryInfo pDir)
        {
            FileInfo[] info = pDir.GetFiles("*", SearchOption.AllDirectories);
            foreach (var file in info)
            {
                if(!file.Name.EndsWith(".manifest")&&
                    !file.Name.EndsWith(".png")&&
                    !file.Name.EndsWith(".gif")&&
                    !file.Name.EndsWith(".mp4")&&
                    !file.Name.EndsWith(infoExt))
                    Particles.Add(new ResourceContentParticleLocalBundle(file.FullName));
            }
        }

        void AddFontPresets()
        {
            DirectoryInfo dfont = new DirectoryInfo(directory + "FontPresets");
            if (!dfont.Exists) {
                dfont.Create();
                return;
            }
            List<FileInfo> infos = new List<FileInfo>(dfont.GetFiles("*.info", SearchOption.AllDirectories));
            List<FileInfo> fileInfos = new List<FileInfo>(dfont.GetFiles("*", SearchOption.AllDirectories));
            //Remove all info in list
            fileInfos.RemoveAll(info => infos.Contains(info));


            // The preview generator's global settings are saved here and restored after the loop,
            // so callers see them unchanged.
            Vector3 defaultPV = RuntimePreviewGenerator.PreviewDirection;
            Color defaultCL = RuntimePreviewGenerator.BackgroundColor;
            float defaultPA = RuntimePreviewGenerator.Padding;
            bool defaultOM = RuntimePreviewGenerator.OrthographicMode;
            bool defaultTB = RuntimePreviewGenerator.TransparentBackground;
            RuntimePreviewGenerator.TransparentBackground = true;
            
            RuntimePreviewGenerator.PreviewDirection = Vector3.forward;
            RuntimePreviewGenerator.BackgroundColor = new Color();
            RuntimePreviewGenerator.Padding = 0;
            RuntimePreviewGenerator.OrthographicMode = true;

            foreach (var CacheInfo in fileInfos)
            {
                // Any name that contains a dot is skipped, so only extensionless files are tried
                // as bundles: "title" is tried, but "title.png" is not.
                if (CacheInfo.Name.Contains("."))
                    continue;
                try
                {

                    var ab = AssetBundle.LoadFromFile(CacheInfo.FullName);
                    var mats = ab.LoadAllAssets<Material>();
                    // Unload(false) releases the bundle but keeps the loaded materials usable.
                    ab.Unload(false);
                    // A bundle with no materials is skipped without adding a preset.
                    if (mats == null || mats.Length == 0)
                        continue;

                    Material mat = mats[0];
                    string matName = mat.name;
                    string shaderName = mat.shader.name;
                    var keys = mat.shaderKeywords;


                    Texture2D t2d = new Texture2D(1, 1);
                    // LoadImage resizes the 1x1 texture to the image's size; a missing png makes
                    // ReadAllBytes throw, and the catch then skips this preset.
                    t2d.LoadImage(File.ReadAllBytes(CacheInfo.FullName + ".png"));
                    t2d.filterMode = FilterMode.Trilinear;
                    t2d.wrapMode = TextureWrapMode.Clamp;

                    ResourceContentFontPreset preset = new ResourceContentFontPreset(mat, t2d);
                    string sha1 = CryptographyUtil.GetSHA1(CacheInfo);
                    preset.FileSHA1 = sha1;
                    fontPresets.Add(preset);
                    // The key "Local.Font_Style_Preset.<sha1>" depends on the file's content, so
                    // bundles with identical content map to the same key.
                    Vision.MovieDirector.Editor.AssetDatabase.MarkLoadedAsset("Local.Font_Style_Preset." + sha1, preset);
                }
                catch
                {
                    // Any failure while loading the bundle, reading the image or hashing only logs
                    // the file name, and the loop moves to the next file.
                    Debug.Log(CacheInfo.Name + " can not loaded");
                }
            }

            // Releases assets that are no longer referenced once the bundles have been unloaded.
            Resources.UnloadUnusedAssets();

            RuntimePreviewGenerator.PreviewDirection = defaultPV;
            RuntimePreviewGenerator.BackgroundColor = defaultCL;
            RuntimePreviewGenerator.Padding = defaultPA;
            RuntimePreviewGenerator.OrthographicMode = defaultOM;
            RuntimePreviewGenerator.TransparentBackground = defaultTB;
        }
        /// <summary>
        /// Builds audio entries from the .ogg clips under the folder. Clips without a sidecar get
        /// one written from MediaInfo, and every sidecar listed at the start is then read back.
        /// </summary>
        void AddAudiosFrom(DirectoryInfo dir)
        {
            List<FileInfo> files = new List<FileInfo>(dir.GetFiles("*" + audioType, SearchOption.AllDirectories));
            List<FileInfo> infos = new List<FileInfo>(dir.GetFiles("*" + audioInfoExt, SearchOption.AllDirectories));
            List<string> infoPaths = new List<string>();
            foreach (var info in infos)
            {
                // Strips ".ogg.info", so "Audios/a.ogg.info" becomes "Audios/a", which is the form
                // matched against the clips below.
                infoPaths.Add(info.FullName.Substring(0, info.FullName.Length - audioInfoExt.Length));
            }

            List<FileInfo> newFiles = new List<FileInfo>();
            foreach (var info in infos)
            {
                // A sidecar is deleted when no file exists at its path with the extension removed.
                string audiofile = VisionHelper.RemoveExtension(info.FullName);
                if (!File.Exists(audiofile)) {
                    info.Delete();
                }
            }
            foreach (var ogg in files)
            {
                // "Audios/a.ogg" minus ".ogg" gives "Audios/a"; if no sidecar matches, the clip
                // counts as new.
                if (!infoPaths.Contains(ogg.FullName.Remove(ogg.FullName.Length - audioType.Length)))
                {
                    //we then insert the files
                    newFiles.Add(ogg);
                }
            }
            // A single MediaInfo instance is reused, opened and closed once per clip.
            MediaInfo mi = new MediaInfo();
            foreach (var newFile in newFiles)
            {
                mi.Open(newFile.FullName);
                var info = new AudioInfo(mi);
                mi.Close();
                
                string jsonString = info.ToJson();
                string jsonfilename = newFile.FullName + infoExt;
                // The sidecar is written as "<clip>.info", for example "Audios/a.ogg.info", so the
                // next reload finds it and skips MediaInfo.
                File.WriteAllText(jsonfilename, jsonString);
                AudioClips.Add(new ResourceContentAudio(info,new FileInfo(jsonfilename)));
            }
            // Only sidecars listed before the write loop are read here, so a new clip is not added
            // twice.
            foreach (var info in infos)
            {
                try
                {
                    // A sidecar that fails to read or parse is logged and skipped, and the other
                    // entries still load.
                    AudioInfo adinfo = JsonMapper.ToObject<AudioInfo>(File.ReadAllText(info.FullName));
                    AudioClips.Add(new ResourceContentAudio(adinfo, info));
                }
                catch (Exception ex)
                {
                    Debug.LogError("unable to add file " + info.FullName);
                    Debug.LogException(ex);
                }
            }
        }

        [Obsolete()]
        void PrintMediaInfo(string filename)
        {
            ProcessStartInfo info = new ProcessStartInfo(new FileInfo("Managed/ffmpeg.exe").FullName,
                string.Format("-f \"{0}\"", filename == null ? filename : filename.Replace("\"", "\\\"")));

            info.RedirectStandardError = true;
            info.RedirectStandardOutput = true;
            info.UseShellExecute = false;
            info.CreateNoWindow = true;

            Process ffmpeg = new Process();

            ffmpeg.StartInfo = info;
            ffmpeg.Start();

            Task.Run(() =>
            {
                StringBuilder _builder = new StringBuilder();
                do
                {
                    var lineOut = ffmpeg.StandardError.ReadLine();
                    if(!string.IsNullOrEmpty(lineOut)) 
                        _builder.AppendLine(lineOut);
                } while (!ffmpeg.StandardError.EndOfStream || !ffmpeg.HasExited);
                Debug.Log(_builder.ToString());
                
                Debug.LogError("Finished");
            });
        }

        void AddScenesFrom(DirectoryInfo sDir)
        {
            FileInfo[] infos = sDir.GetFiles("*", SearchOption.AllDirectories);
            foreach (var file in infos)
            {
                // EndsWith is case-sensitive, so only the "png" and "PNG" endings are excluded.
                if (file.Name.EndsWith("png")||file.Name.EndsWith("PNG")) { continue; }
                //all scens must has a preview
                if (!File.Exists(file.FullName + ".png")) { continue; }
                
                Scenes.Add(ResourceContentSceneLocalPureAB.CreateFromFile(file.FullName));
            }
            
        }

        void Load<T>(List<T> array, DirectoryInfo sDir)
        {
        }

        /// <summary>
        /// Casts each element with as, so any element that is not of type T becomes null in the
        /// result.
        /// </summary>
        public T[] Get<T>() where T : ResourceContent
        {
            var type = typeof(T);
            var contents = Get(type);
            var results = new T[contents.Length];
            
            for (int i = 0; i < results.Length; ++i)
            {
                results[i] = contents[i] as T;
            }
            return results;
        }

        /// <summary>
        /// Never returns null: an unknown type gets an empty list stored under its full name and
        /// yields an empty array.
        /// </summary>
        public ResourceContent[] Get(Type t)
        {
            string name = t.FullName;
            if (!otherContents.ContainsKey(name))
                otherContents.Add(name, new List<ResourceContent>());
            return otherContents[name].ToArray();
        }
    }
}
