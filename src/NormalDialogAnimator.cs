/*
 * Plays a character's dialog during seeking: Seek shows the first CharacterDialogContent whose
 * inclusive [start, end] holds the time on the head-trace canvas and hides the canvas otherwise.
 * Prepare and QuitPlay do nothing.
 */
using UnityEngine;
public class NormalDialogAnimator : IPlayableObject
{
    public CharacterBehaviour Ctrl { get; }
    public NormalDialogAnimator(CharacterBehaviour characterBehaviour)
    {
        this.Ctrl = characterBehaviour;
    }

    public void Prepare()
    {
    }

    public void QuitPlay()
    {
    }

    public void Seek(float time)
    {
        CharacterDialogContent content = Ctrl.Get<CharacterDialogContent>().Find(d => d.start <= time && d.end >= time);
        if (content != null)
        {
            showContent(content);
        }
        else
        {
            hideGuiContent();
        }

    }

    private void hideGuiContent()
    {
        Ctrl.Canvas.HeadTrace.HideCanvas();
    }

    private void showContent(CharacterDialogContent content)
    {
        Ctrl.Canvas.HeadTrace.DisplayDialog(content);
    }
}
