/*
 * Forwards one state name to SetColor on every StateableGraphic in the serialized list, in order.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateableGraphicItem : MonoBehaviour
{
    [SerializeField]
    StateableGraphic[] items;
    public void SetState(string stateName)
    {
        foreach (var item in items)
        {
            item.SetColor(stateName);
        }
    }
}
