/*
 * Empty AsyncOperation subtype marked obsolete as an error, so any reference fails to compile.
 */
using UnityEngine;

[System.Obsolete("赞不实现，等AO开放接口", true)]
public class AsyncLoginOperation : AsyncOperation
{
}
