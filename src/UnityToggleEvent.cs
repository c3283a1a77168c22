/*
 * Non-generic UnityEvent<Toggle> subclass, so Unity can serialize it in fields.
 */
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class UnityToggleEvent : UnityEvent<Toggle> { }
