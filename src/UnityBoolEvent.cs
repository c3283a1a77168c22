/*
 * Non-generic UnityEvent<bool> subclass, so Unity can serialize it in fields.
 */
using UnityEngine.Events;

[System.Serializable]
public class UnityBoolEvent : UnityEvent<bool> { }
