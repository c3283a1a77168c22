/*
 * A recyclable list entry for one animation clip. SetAnimate stores the raw clip name as the
 * GameObject name and shows its translated form. A click asks the controller, if one is set, to
 * play the state with that raw name; otherwise it logs a message. Prepare and Recycle only show
 * and hide the entry.
 */
using TalbevikCor;
using UnityEngine;

public class HieProperties_CharacterAnimationClips : MonoBehaviour, IRecyclable, UnityEngine.EventSystems.IPointerClickHandler
{
    [SerializeField]
    private UnityEngine.UI.Text NameField;
    private CharacterBehaviour Ctrl;

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (Ctrl)
        {
            Ctrl.PlayState(this.name);
        }
        else
        {
            Debug.Log("Missing controller");
        }
    }

    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }

    public void SetAnimate(string animateClipName)
    {
        NameField.text = this.name = animateClipName;
        NameField.text = Global.GetAnimateNameTranslate(this.name);
    }
}
