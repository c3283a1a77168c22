/*
 * Empty component marked obsolete as an error, so any use fails compilation.
 */
using System;
using UnityEngine;

[Obsolete(" not use any more. ", true)]
public class TimelineManagerGUI : MonoBehaviour
{


}
