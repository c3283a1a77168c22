/*
 * Non-generic UnityEvent<Color> subclass, so Unity can serialize it in fields.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityColorEvent : UnityEvent<Color> { }
