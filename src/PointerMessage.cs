/*
 * Message carries a text and a done flag; PointerMessage adds pointer event data and a
 * MonoBehaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using TalbevikCor.Unity;
public class Message
{
    public string message { get; set; }
    public bool hasAlreadyDone { get; set; }
}

public class PointerMessage : Message
{
    public PointerEventData data;
    public MonoBehaviour component;
}
