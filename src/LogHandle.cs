/*
 * Carries two assignable callbacks, one taking a float and message, one taking error text.
 */
using UnityEngine;

public class LogHandle
{
    public System.Action<float, string> logHandle;
    public System.Action<string> ErrorHandle;
}
