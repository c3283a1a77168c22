/*
 * A single toggle row in the motion list window. The window sets the row's owner and names through
 * SetAnimate and SetInfo, filter passes show or hide it through MatchKeyword, and turning the
 * toggle on asks the window to play the row's unsplit motion name. Start joins the toggle to the
 * nearest parent ToggleGroup, so at most one row is on at a time.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("魅演3D/动画大师/角色动画窗口动画条目")]
public class CharacterAnimationsWindow_AnimateLi : MonoBehaviour, IRecyclable
{
    public Toggle button;
    public Text txt;

    public CharacterAnimationsWindow Ctrl { get; private set; }

    internal CharacterAnimationsWindow.chilInfo Info { get; private set; }

    private void Start()
    {
        if (!button)
            button = GetComponent<Toggle>();
        button.group=GetComponentInParent<ToggleGroup>();
        button.onValueChanged.AddListener(NotifyWindowSelectThisAnimate);
        
    }

    private void NotifyWindowSelectThisAnimate(bool arg0)
    {
        // Only turning the toggle on plays the motion, and it passes the full original name rather
        // than the split name.
        if(arg0)
        Ctrl.ActAnimate(Info.animateName);

    }

    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }

    internal void SetAnimate(CharacterAnimationsWindow characterAnimationsWindow, string animName)
    {
        Ctrl = characterAnimationsWindow;
        // The object name holds the raw motion name, which MatchKeyword searches alongside the
        // displayed text.
        name = animName;
        txt.text = Global.Data.GetTranslateCH(name);
    }

    internal void SetInfo(CharacterAnimationsWindow.chilInfo childInfo)
    {
        Info = childInfo;
        txt.text = Global.Data.GetTranslateCH(Info.name);
    }

    internal void MatchKeyword(string keyword,string group)
    {
        // An empty or null group means "all"; any other group must match exactly before the
        // keyword is checked.
        if (string.IsNullOrEmpty(group)||string.Equals(group,Info.group))
        {
            MatchKeyword(keyword);
            return;
        }
        gameObject.SetActive(false);
    }

    private void MatchKeyword(string keyword)
    {
        if (string.IsNullOrWhiteSpace(keyword))
        {
            gameObject.SetActive(true);
            return;
        }
        // The match is case-insensitive against both the raw name and the translated text, e.g.
        // "Wave" matches "dance-wave-3".
        keyword = keyword.ToLower();
        if (name.ToLower().Contains(keyword))
        {
            gameObject.SetActive(true);
            return;
        }
        if (txt.text.ToLower().Contains(keyword))
        {
            gameObject.SetActive(true);
            return;
        }
        gameObject.SetActive(false);
    }
    
}
