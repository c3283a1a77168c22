/*
 * Non-generic UnityEvent<Vector2> subclass, so Unity can serialize it in fields.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityVector2Event : UnityEvent<Vector2> { }
