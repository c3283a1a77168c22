/*
 * Base component for anything reacting to a ButtonStates value.
 */
using UnityEngine;

public abstract class IButtonStateHandle : MonoBehaviour
{
    public abstract void Handler(ButtonStates states);
}
