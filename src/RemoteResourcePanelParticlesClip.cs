/*
 * A panel entry for particle effects. When the asset has a preview it shows a looping video in its
 * thumbnail that plays on hover; otherwise it shows a fixed fallback image. A drop on a collider
 * creates the effect from the local bundle at the hit point. Creation checks that the bundle's
 * prefab contains a ParticleSystem and reports invalid bundles by message box or log.
 */
using TalbevikCor.Unity.Common;
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;
using static Vision.MovieDirector.Editor;

public class RemoteResourcePanelParticlesClip : EvravelAssetPanelClip
{
    /// <summary>
    /// Temporary render texture shared by the video player and the thumbnail, created once per
    /// entry.
    /// </summary>
    RenderTexture mRT;
    private VideoPlayer player;

    protected override bool isDragDropModule { get => true; }

    public override void Recycle()
    {
        base.Recycle();
        player = null;
    }

    public override void OnDrop(bool hashit, RaycastHit hitinfo)
    {
        if (!hashit)
        {// only dropped on a collider can
            return;
        }
        var hitPoint = hitinfo.point;
        // The effect gets unit scale and no rotation; a null result means the bundle was rejected.
        SFXBehaviourParticleSystem pps = CreateParticleClipByLocalfile(
               new System.IO.FileInfo(GetLocalFileName()).FullName,
               new TransformData
               {
                   Position = hitPoint,
                   Scale = Vector3.one,
                   EulerAngles = Vector3.zero
               }
           );
        if (pps == null)
            return;
        pps.name = loadedAssetInfo.name;
        pps.OnSaveFlush();
    }

    protected override void OnItemWasSet()
    {
        base.OnItemWasSet();
        var videoPreview = loadedAssetInfo.profile?.preview;
        if (!string.IsNullOrEmpty(videoPreview))
        {
            LoadVideoPreviewAndInitInsteadHoverModule(videoPreview);
        }
        else
        {
            FallbackFxPreview();
        };
    }

    protected virtual void FallbackFxPreview()
    {
        if (thumbnail)
        {
            Texture tex = Global.Data.GetNamedTexture("_resource_fx_error_thumb");
            thumbnail.texture = tex;
        }
    }

    private void LoadVideoPreviewAndInitInsteadHoverModule(string uri)
    {
        GetReadyPlayer(uri);
    }

    private void GetReadyPlayer(string videoPreview)
    {
        player = MonoHelper.RawComponent<VideoPlayer>(this.gameObject);
        player.playOnAwake = false;
        player.isLooping = true;
        player.source = UnityEngine.Video.VideoSource.Url;
        player.url = (videoPreview);
        player.renderMode = UnityEngine.Video.VideoRenderMode.RenderTexture;
        // The same texture is the player's target and the thumbnail's image, so playback appears
        // directly in the panel.
        this.thumbnail.texture = player.targetTexture = GenNewTexIfNeed();
        if (player.enabled)
            player.Play();
    }

    private RenderTexture GenNewTexIfNeed()
    {
        if (mRT == null)
        {
            var rect = thumbnail.rectTransform.rect;
            // Size comes from the thumbnail rect at first use, each side at least 10, e.g. 4.6 by
            // 120 becomes 10 by 120; later rect changes do not resize it.
            int w = (int)rect.width; int h = (int)rect.height;
            if (w < 10) w = 10;
            if (h < 10) h = 10;
            mRT = RenderTexture.GetTemporary(w, h);
            mRT.filterMode = FilterMode.Bilinear;
            mRT.wrapMode = TextureWrapMode.Clamp;
        }
        return mRT;
    }

    protected override void OnPointerHoverChanged(bool isHover)
    {
        // Without a video URL hover does nothing; hovering plays and leaving stops.
        if (string.IsNullOrEmpty(player?.url)) return;
        try
        {
            if (isHover)
                player?.Play();
            else
                player.Stop();
        }
        catch (Exception e)
        {
            TalbevikDebug.LogWarning("预览特效出错");
            TalbevikDebug.LogException(e);
        }
    }

    internal static SFXBehaviourParticleSystem CreateParticleClipByLocalfile(string fileName, TransformData location, bool messagebox = true)
    {
        AssetDatabase.CurrentScene.CheckMD5ForFile(fileName);

        ResourceContentParticle r = new ResourceContentParticleLocalBundle(fileName);
        // The particle player is ensured before validation, so it exists even when the bundle is
        // rejected.
        TimelineClipManager.CreateOrFindParticlePlayer();

        if (!r.GetPrefab().GetComponentInChildren<ParticleSystem>())
        {
            // messagebox chooses between a top-most box for interactive use and a log warning.
            if (messagebox)
            {
                TalbevikCor.Win32.MessageBox.ShowTopMost("非法对象");
            }
            else
            {
                TalbevikDebug.LogWarning("無法正確創建特效對象：" + fileName);
            }
            return null; ///非法资源
        }

        var newpps = ParticleManager.CreateParticle(r, location);
        CursorDescription.Draw(null);
        return newpps;
    }

    protected override void referenceFileAssetStatusChanged(RemoteAssetStatus arg0)
    {
    }
}
