/*
 * Maps the container-format toggles to a VideoFormat. GetVideoFormat returns the format of the
 * first toggle that is on, in array order, or VideoFormat.Unknow when none is on. A separate
 * toggle reports whether subtitle export is requested.
 */
using RenderHeads.Media.AVProMovieCapture;
using System;
using UnityEngine;
using UnityEngine.UI;

public class VideoOutputWindowFormatProvider : MonoBehaviour
{
    [Serializable]
    public struct formatToggle
    {
        [HideInInspector]
        public string toggleName;
        public VideoFormat videoFormat;
        public Toggle toggle;
        /// <summary>
        /// Sets only the format and its name, leaving the toggle null.
        /// </summary>
        public formatToggle(VideoFormat res)
        {
            this.videoFormat = res;
            this.toggleName = res.ToString();
            this.toggle = null;
        }
    }

    [SerializeField]
    formatToggle[] formats;

    [SerializeField]
    Toggle exportSRT;

    public bool CanExportSRT() => exportSRT.isOn;

    public VideoFormat GetVideoFormat()
    {
        for (int i = 0; i < formats.Length; i++)
            if (formats[i].toggle.isOn == true)
                return formats[i].videoFormat;
        return VideoFormat.Unknow;
    }
}
