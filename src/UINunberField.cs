/*
 * Connects up to three optional buttons to the number box through each button's OnClick: one steps
 * the value up, one steps it down and one resets it to the default.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
/// <summary>
/// The Nunber Field with number step, 
/// </summary>
public abstract class UINunberField<T> : AbstractNumberBox<T> {



    [SerializeField]
    UIButton __add;
    [SerializeField]
    UIButton __reduce;
    [SerializeField]
    UIButton __setDefault;

    protected override void Awake () {
        base.Awake();
        __add?.OnClick.AddListener(___stepUp);
        __reduce?.OnClick.AddListener(___stepDown);
        __setDefault?.OnClick.AddListener(SetAsDefaultValue);
    }
}
