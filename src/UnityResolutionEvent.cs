/*
 * UnityEvent subclass whose listeners receive two int arguments per invocation.
 */
using UnityEngine.Events;

public class UnityResolutionEvent : UnityEvent<int, int> {
}
