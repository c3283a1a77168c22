using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 绑定到text中打开超链接
/// </summary>
[RequireComponent(typeof(Text))]
public class LinkText : MonoBehaviour, IPointerClickHandler {
    public enum LinkType {
        URL,
        Email,
    }

    [SerializeField]
    LinkType linkType;
    public void OnPointerClick(PointerEventData eventData) {
        string url = GetComponent<Text>().text;
        url = GetRightString(url);
        TalbevikCor.Windows.OpenInBrowser(url);
    }

    string GetRightString(string url) {
        switch (linkType) {
            case LinkType.URL:
                return url.StartsWith("http") ? url : "http://" + url;
            case LinkType.Email:
                return "mailto:" + url;
            default:
                return string.Empty;
        }
    }
}
