/*
 * Pushes the UserButton's visual state to every ButtonColor handler. Each frame it polls for
 * changes in button state and in interactability.
 */
using TalbevikCor.Unity.UI;
using UnityEngine;
[RequireComponent(typeof(UserButton))]
public class UserButtonStyle : MonoBehaviour
{
    [SerializeField]
    private UserButton _btn;
    bool interact;

    [SerializeField]
    private ButtonStates btnStates;

    [SerializeField]
    private ButtonColor[] ColorItems;
    // Start is called before the first frame update
    void Start()
    {
        // Picks the starting look from interactability alone.
        ApplyNewButtonState(_btn.interactable ? ButtonStates.Normal : ButtonStates.Disabled);
    }

    private void OnEnable()
    {
        ApplyNewButtonState(_btn.interactable ? ButtonStates.Normal : ButtonStates.Disabled);
    }

    // Update is called once per frame
    void Update()
    {
        // Applies a button state change once, when it is first seen.
        if (_btn.buttonState != btnStates)
        {
            btnStates = _btn.buttonState;
            ApplyNewButtonState(btnStates);
        }
        // Checked after the state, so on a frame where interactability flips, Normal or Disabled
        // replaces the state just applied.
        if (_btn.interactable && !interact)
        {
            interact = true;
            OnInteractChange();
        }
        else if (!_btn.interactable && interact)
        {
            interact = false;
            OnInteractChange();
        }
    }

    void ApplyNewButtonState(ButtonStates state)
    {
        // A null array is ignored, and null entries are skipped.
        if (ColorItems == null)
        {
            return;
        }
        foreach (ButtonColor cll in ColorItems)
        {
            cll?.Handler(state);
        }
    }

    void OnInteractChange()
    {
        ApplyNewButtonState(interact ? ButtonStates.Normal : ButtonStates.Disabled);
    }
}
