/*
 * Links the background music UI to the current project through static state: the settings panel,
 * quick button, floating bar and list register through tellInstance, which hides each one, and
 * loadedAudios caches decoded clips. Adding music checks the file and reads its format with
 * MediaInfo, converting it first in a coroutine when it differs from the editor's preferred type.
 * The file is then loaded and its source registered with ProjectSaver, and the new clip goes into
 * both the project and the cache. CheckOrReloadBackgroundMusicsAsync reloads clips missing from
 * the cache through their md5-mapped local files. Preview, export and delete work from those same
 * records, and HideAllShownInstance needs all four panels registered.
 */
using TalbevikCor;
using TalbevikCor.Unity;
using TalbevikCor.Win32;
using MediaInfoLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Vision.MovieDirector;

public class backgroundMusicUtility
{
    private static backgroundMusicSetting setting;
    private static backgroundMusicQuickButton floatButton;
    private static backgroundMusicFloatingBar floatBar;
    private static backgroundMusicList listPanel;
    /// <summary>
    /// Maps each project clip record to its loaded AudioClip; Preview can play only the records
    /// found here.
    /// </summary>
    private static IDictionary<BackgroundMusicClip, AudioClip> loadedAudios =
        new Dictionary<BackgroundMusicClip, AudioClip>();
    public static MDProject ProjectInstance
    {
        get
        {
            return Vision.MovieDirector.Editor.Project;
        }
    }

    public static void Clear()
    {
        // Empties the cache and then forces a garbage collection so that the dropped clips can be
        // freed.
        loadedAudios.Clear();
        System.GC.Collect();
    }

    internal static void ShowFloatingBar()
    {
        floatBar.SetActive(true);
    }

    internal static void tellInstance(backgroundMusicList instance)
    {
        listPanel = instance;
        // Unlike the other registrations, the list is hidden through its animated SetActive.
        instance.SetActive(false);
    }

    internal static void AddBgm()
    {
        // Opens a file picker limited to .mp3 files; the chosen path goes to AddBgm(string).
        FileBrowser.OpenFileAsync("音频文件|*.mp3", (file) =>
        {
            AddBgm(file);
        });
    }

    public static void AddBgm(string file)
    {
        // The name is taken before the existence check so that both error messages can show it.
        string shortName = Path.GetFileName(file);
        if (File.Exists(file))
        {
            MediaInfo inf = new MediaInfo();
            inf.Open(file);
            // MediaInfo reads the file's real format; if the type is UNKNOWN, a message is shown
            // and nothing is added.
            AudioType type = VisionHelper.GetAudioType(new AudioInfo(inf));
            if (type == AudioType.UNKNOWN)
            {
                TalbevikCor.Win32.MessageBox.ShowTopMost("无法将" + shortName + "加载为bgm,错误代码=未知音频格式");
                return;
            }
            AudioType prefferedType = Vision.MovieDirector.Editor.Setting.CustomEditorAudioType;
            // A file whose type differs from the editor setting's preferred type is loaded from a
            // converted copy; a matching file is loaded directly.
            if (type != prefferedType)
            {
                TalbevikCor.Unity.CoroutineHelper.PushCoroutine(asyncConvertFileAndLoaditBgm(file, prefferedType));
            }
            else
            {
                loadAudioFileAndAddToBgm(file, prefferedType, shortName);
            }
        }
        else
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("无法将" + shortName + "加载为bgm,错误代码=文件不存在");
            return;
        }
    }

    private static IEnumerator asyncConvertFileAndLoaditBgm(string file, AudioType preffer)
    {
        yield return null;
        string shortName = Path.GetFileNameWithoutExtension(file);
        // The output goes under the relative Temp folder as name_<6 random characters>.<ext>, for
        // example Temp/song_XXXXXX.<ext>, so repeated imports of one file do not collide.
        string outputFile = "Temp/" + Path.GetFileNameWithoutExtension(file) + "_" + UidGenerator.GetRamString(6) + "." + VisionHelper.GetExtension(preffer);
        FileInfo fi = new FileInfo(outputFile);
        if (!fi.Directory.Exists)
        {
            fi.Directory.Create();
        }
        if (fi.Exists)
        {
            fi.Delete();
        }
        // The absolute path is used from here on, for both conversion and loading.
        outputFile = fi.FullName;
        bool hasError = false;
        // The error callback only raises a flag, which is checked once conversion has finished.
        yield return AudioClipUtil.ConvertFileAsync(file, outputFile, preffer, (err) =>
        {
            hasError = true;
            TalbevikDebug.LogError(err);
        });
        if (hasError)
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("未能成功转换文件:" + file);
        }
        else
        {
            // The display name keeps the original base name with the new extension, without the
            // random suffix.
            loadAudioFileAndAddToBgm(outputFile, preffer, shortName + "." + VisionHelper.GetExtension(preffer));
        }

    }

    private static void loadAudioFileAndAddToBgm(string file, AudioType type, string fileName = "")
    {
        if (string.IsNullOrEmpty(fileName))
        {
            // With no display name given, the file's own name is used.
            fileName = Path.GetFileName(file);
        }
        AudioClipUtil.LoadAudioClipAsync(file, (err, clip) =>
        {
            if (string.IsNullOrEmpty(err) && clip != null)
            {
                // The returned md5 is stored on the clip; md52LocalFile later maps it back to a
                // local file for reload and export.
                string md5 = ProjectSaver.AppendSourceByFileName(file);
                // New clips start looping at volume 0.5, and both name fields use the display
                // name.
                BackgroundMusicClip bgm = new BackgroundMusicClip()
                {
                    bgmName = fileName,
                    length = clip.length,
                    loop = true,
                    volume = 0.5f,
                    md5 = md5,
                    AudioName = fileName,
                    type = type
                };
                loadedAudios.Add(bgm, clip);
                ProjectInstance.AddBgm(bgm);
                // Hides any open panel, shows the quick button because the project now has a clip,
                // and raises its blink flag.
                HideAllShownInstance();
                if (floatButton)
                {
                    floatButton.MarkAsLoadNewBgm = true;
                }

            }
            else
            {
                TalbevikCor.Win32.MessageBox.ShowTopMost("无法将'" + fileName + "'加载为bgm,错误代码=" + err);
            }
        });
    }

    internal static IEnumerator CheckOrReloadBackgroundMusicsAsync()
    {
        MDProject proj = Vision.MovieDirector.Editor.Project;
        if (proj != null)
        {
            List<BackgroundMusicClip> bgms = proj.bgmAudios;
            if (bgms != null)
            {
                // Clips are checked one after another, each taking at least one frame; the count
                // is read once before the loop.
                for (int i = 0, length = bgms.Count; i < length; i++)
                {
                    BackgroundMusicClip bgm = bgms[i];
                    yield return checkBgmItemIsUsable(bgm);
                }
                // The UI is refreshed only when at least one clip exists, which also brings up the
                // quick button.
                if (bgms.Count > 0)
                {
                    HideAllShownInstance();
                }
            }
        }
        else
        {
            TalbevikDebug.LogEditor("Project is null or new , skip bgm load test");
        }
    }

    private static IEnumerator checkBgmItemIsUsable(BackgroundMusicClip bgm)
    {
        yield return null;
        // Clips already in the cache are skipped; the rest are loaded asynchronously from the file
        // their md5 maps to.
        if (!loadedAudios.ContainsKey(bgm))
        {
            string fileName = ProjectSaver.md52LocalFile(bgm.md5);
            TalbevikDebug.LogEditor("Reload " + fileName + " as " + bgm?.bgmName);
            if (File.Exists(fileName))
            {
                AudioClipUtil.LoadAudioClipAsync(fileName, (err, clip) =>
                {
                    loadedAudios.Add(bgm, clip);
                });
            }
            else
            {
                TalbevikDebug.LogError("bgm file NOT exist :" + fileName);
            }
        }
    }

    internal static void tellInstance(backgroundMusicSetting instance)
    {
        setting = instance;
        instance.gameObject.SetActive(false);
    }
    internal static void tellInstance(backgroundMusicQuickButton instance)
    {
        floatButton = instance;
        instance.gameObject.SetActive(false);
    }

    internal static void tellInstance(backgroundMusicFloatingBar instance)
    {
        floatBar = instance;
        instance.gameObject.SetActive(false);
    }

    internal static void HideAllShownInstance()
    {
        // Each panel is hidden only if it is active in the hierarchy; any panel that has not
        // registered yet makes this throw.
        if (setting.gameObject.activeInHierarchy)
        {
            setting.SetActive(false);
        }
        if (floatBar.gameObject.activeInHierarchy)
        {
            floatBar.SetActive(false);
        }
        if (listPanel.gameObject.activeInHierarchy)
        {
            listPanel.SetActive(false);
        }
        UpdateFloatButtonStatus();
    }

    private static void UpdateFloatButtonStatus()
    {
        bool visible = TestIfHasBgmClips();
        // The quick button is shown when the project has at least one clip and hidden when it has
        // none.
        floatButton.SetActive(visible);
    }

    private static bool TestIfHasBgmClips()
    {
        var list = ProjectInstance?.bgmAudios;
        return list != null && list.Count > 0;
    }

    internal static void Preview(BackgroundMusicClip contentClip)
    {
        // A null clip, or one not yet in the cache, gets a message instead of playback.
        if (contentClip == null || !loadedAudios.ContainsKey(contentClip))
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("无法试听背景音乐(未加载)");
            return;
        }
        AudioClipUtil.PreviewAudio(loadedAudios[contentClip]);
    }

    internal static void Export(BackgroundMusicClip clip)
    {
        string md5 = clip.md5;
        string storedFile = ProjectSaver.md52LocalFile(md5);
        // Export needs the stored source file; an empty mapping or a missing file stops here with
        // a message.
        if (string.IsNullOrEmpty(storedFile) || !File.Exists(storedFile))
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("不可导出,限制导出(或未找到源文件),无法导出", clip?.bgmName);
            return;
        }
        string ext = VisionHelper.GetExtension(clip.type);
        FileBrowser.SaveFileAsync("音频|*." + ext, (file) =>
        {

            // An empty path from the save dialog counts as a cancel.
            if (string.IsNullOrEmpty(file))
            {
                TalbevikCor.Win32.MessageBox.ShowTopMost("用户取消");
                return;
            }
            FileInfo fi = new FileInfo(file);
            if (!fi.Directory.Exists)
            {
                fi.Directory.Create();
            }
            if (fi.Exists)
            {
                // An existing file at the target is deleted before writing.
                fi.Delete();
            }
            // The target type comes from the chosen extension, with the dot stripped: "out.mp3"
            // gives "mp3". With no extension, the clip's own type is used.
            ext = Path.GetExtension(file);
            if (string.IsNullOrEmpty(ext))
            {
                ext = VisionHelper.GetExtension(clip.type);
            }
            if (ext.StartsWith("."))
            {
                ext = ext.Substring(1);
            }
            AudioType type = VisionHelper.GetAudioTypeFromCodecString(ext);
            // When the types match, the stored file is copied with overwrite; otherwise it is
            // converted synchronously, and either path reports success or failure in a message
            // box.
            if (type == clip.type)
            {
                try
                {
                    Storage.Copy(storedFile, file, true);
                    TalbevikCor.Win32.MessageBox.ShowTopMost("导出成功");
                }
                catch (Exception e)
                {
                    TalbevikCor.Win32.MessageBox.ShowTopMost("导出失败," + e.Message);
                }
            }
            else
            {
                bool succ = AudioClipUtil.ConverterFileTo(storedFile, file, type);
                if (succ)
                {
                    TalbevikCor.Win32.MessageBox.ShowTopMost("导出成功");
                }
                else
                {
                    TalbevikCor.Win32.MessageBox.ShowTopMost("导出失败");
                }
            }



        });

    }

    internal static void PausePreview()
    {
        AudioClipUtil.PreviewAudioPause();
    }

    internal static void Delete(BackgroundMusicClip contentClip)
    {
        // After removal, if no clips remain everything is hidden, including the quick button;
        // otherwise the list rebuilds its rows.
        ProjectInstance.RemoveBgm(contentClip);
        if (!TestIfHasBgmClips())
        {
            HideAllShownInstance();
        }
        else
        {
            listPanel.Redraw();
        }
    }

    internal static void DeleteAllBgmFromProjectInstance()
    {
        ProjectInstance.ClearAllBgm();
        // Hides every panel; with the project emptied, the quick button hides as well.
        HideAllShownInstance();
    }

    internal static void ShowListPanel()
    {
        // Toggles on the list's Visible, which changes one frame after each SetActive call.
        if (listPanel.Visible)
        {
            listPanel.SetActive(false);
        }
        else
        {
            listPanel.SetActive(true);
        }
    }

    internal static void ShowSettingPanel()
    {
        // Toggles on the settings panel's Visible, which changes as soon as SetActive is called.
        if (setting.Visible)
        {
            setting.SetActive(false);
        }
        else
        {
            setting.SetActive(true);
        }
    }
}
