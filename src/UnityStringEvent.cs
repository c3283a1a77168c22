/*
 * Non-generic UnityEvent<string> subclass, so Unity can serialize it in fields.
 */
using UnityEngine.Events;

[System.Serializable]
public class UnityStringEvent : UnityEvent<string> { }
