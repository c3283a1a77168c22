/*
 * Non-generic UnityEvent<int> subclass, so Unity can serialize it in fields.
 */
using UnityEngine.Events;

[System.Serializable]
public class UnityIntEvent : UnityEvent<int> { }
