/*
 * A pooled time label for the ruler. Prepare and Recycle show and hide it for reuse. Set writes
 * the formatted time, sizes the rect to the text's preferred width at height 14, and places it at
 * the given x plus constoffset. GetTimeString writes each field with two digits, as mm:ss, or
 * hh:mm:ss when there are hours.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class TimelineText : MonoBehaviour, IRecyclable
{
    Text txt;
    [SerializeField] float constoffset = 3f;
    public RectTransform Rect
    {
        get
        {
            if (!m_Rect)
                m_Rect = transform as RectTransform;
            return m_Rect;
        }
    }
    private RectTransform m_Rect;

    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }

    internal void Set(float time, float position)
    {
        if (!txt)
            txt=GetComponent<Text>();
        // Passing false leaves out the fraction, so labels show whole seconds.
        txt.text= GetTimeString(time,false);
        // The GameObject is renamed to show its time.
        name = "# " + (time);
        var rect = txt.rectTransform;
        rect.sizeDelta = new Vector2(txt.preferredWidth, 14);
        var pos = rect.anchoredPosition;
        pos.x = position+ constoffset;
        rect.anchoredPosition = pos;
    }

    [System.Obsolete("Using Set(float,float) instead")]
    internal void Set(int time,float position)
    {
        if (!txt)
            txt=GetComponent<Text>();
        txt.text= this.GetTimeString(time);
        name = "# " + (time );
        var rect = txt.rectTransform;
        rect.sizeDelta = new Vector2(txt.preferredWidth, 14);
        var pos = rect.anchoredPosition;
        pos.x = position+constoffset ;
        rect.anchoredPosition = pos;
    }
    /// <summary>
    /// 获取时间字符
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string GetTimeString(float time,bool useMs=true)
    {
        // For 3725.5: sec 5, min 2, hour 1, which gives "01:02:05". Hours wrap at 60.
        int sec = ((int)time) % 60;
        int min = ((int)time / 60) % 60;
        int hour = ((int)time / 60 / 60) % 60;
        var builder = new StringBuilder();
        if (hour > 0)
        {
            Append(hour, builder);
            builder.Append(":");
        }
        Append(min, builder);
        builder.Append(":");
        Append(sec,builder);
        if (useMs)
        {
            // The fractional part is multiplied by 60 and truncated: 0.5 gives 30, so the label
            // becomes "01:02:05.30". Below 1/60 this gives 0 and no suffix is written.
            int ms = (int) (time % 1f * 60);
            if(ms>0)
            {
                builder.Append('.');
                builder.Append(ms > 9 ? ms.ToString() : "0" + ms);
            }
        }
        return builder.ToString();
    }

    private string GetTimeString(int time)
    {
        int sec = (time ) % 60;
        int min = (time / 60) % 60;
        // Same layout as the float version, for whole numbers of seconds, with no fraction.
        int hour = (time/3600) % 60;
        var builder = new StringBuilder();
        if (hour > 0)
        {
            Append(hour, builder);
            builder.Append(":");
        }
        Append(min, builder);
        builder.Append(":");
        Append(sec, builder);
        return builder.ToString();
    }

    /// <summary>
    /// Numbers up to 9 get a leading zero, so 7 becomes "07".
    /// </summary>
    private static void Append(int m, StringBuilder sb)
    {
        if (m > 9)
            sb.Append(m);
        else
            sb.Append("0" + m);
    }
}
