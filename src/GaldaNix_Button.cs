/*
 * Exposes a callback as a method property. Get always logs an error and returns null. Set replaces
 * the callback only when given an Action. Action invokes whichever callback is current.
 */
using UnityEngine;
using System;
using TalbevikCor;

public class GaldaNix_Button : Property<object>
{
    private Action callback;

    public GaldaNix_Button(Action method)
    {
        this.callback = method;

        this.Get = () =>
        {
            Debug.LogError(FieldName + " cannot get， it is an method.");
            return null;
        };

        this.Set = (obj) =>
        {
            // Any other value, null included, is rejected with an error and the current callback
            // is kept.
            if (obj is Action)
            {
                this.callback = obj as Action;
            }
            else
            {
                Debug.LogError(FieldName + " cannot set");
            }
        };
    }

    public override string PropertyType
    {
        get
        {
            return "method";
        }
    }

    public string ButtonText { get; set; } = "按钮";

    public void Action()
    {
        callback?.Invoke();
    }
}
