/*
 * A text component that shows one of two strings depending on State. Clicking flips State, and
 * Update rewrites the text whenever State changes, whether a click or other code changed it.
 */
using TalbevikCor.Unity.UI;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Text))]
public class UserSwitchText : Interactivable
{
    public bool State;
    public string TrueStateMonoTxt;
    public string FalseStateMonoTxt;

    private bool oldState;
    private Text txtcomponent;

    protected override void Start()
    {
        txtcomponent = GetComponent<Text>();
        oldState = State;
        txtcomponent.text = State ? TrueStateMonoTxt : FalseStateMonoTxt;

        // Only State is toggled here; the text changes on the next Update.
        OnMouseClicked += (pointer) => State = !State;
    }

    private void Update()
    {
        if (oldState != State)
        {
            oldState = State;
            txtcomponent.text = oldState ? TrueStateMonoTxt : FalseStateMonoTxt;
        }
    }
}
