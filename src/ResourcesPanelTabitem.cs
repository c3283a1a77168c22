/*
 * Tab button that requires a Toggle and exposes that Toggle's change event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 资源面板的一个标签页按钮; 对象名就是它发出的面板名.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class ResourcesPanelTabitem : MonoBehaviour
{
    public UnityEvent<bool> OnValueChanged => GetComponent<Toggle>().onValueChanged;
}
