/*
 * Shows one resource panel at a time in response to notifications. At Start it registers itself,
 * hides every configured panel and shows the first one. A notification made of the panel prefix
 * plus a key shows the panel with that key. The clear notification shows the empty default panel
 * instead. listNotificationInterests builds its names from the same keys, so the keys and the
 * handled names stay in step.
 */
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.MVC.Patterns;
using System;
using UnityEngine;

public class ResourcesPanelDrawer : MonoBehaviour, IMediator
{
    public string mediatorName { get; set; } = "ResourcesPanelDrawer";
    [SerializeField]
    DarwProperties[] panelProperties;
    private ResourcesPanelBase CurrentActived;


    [SerializeField]
    ResourcesPanelEmpty ClearDefault;
    void Start()
    {
        Vision.MovieDirector.Editor.Notifications.RegisterMediator(this);
        foreach (var item in panelProperties)
        {
            // The null-conditional call skips entries that have no panel assigned.
            item.Panel?.Hide();
        }
        DrawPanel(panelProperties[0].Panel);
    }

    public void HandleNotification(Notification notification)
    {
        var drawPanel = "DrawResourcePanel";
        if (notification.name.StartsWith(drawPanel))
        {
            // Strips the prefix, so the prefix followed by "Audio" leaves "Audio", which is then
            // compared exactly with each entry's key.
            var kv = notification.name.Remove(0, drawPanel.Length);
            for (int i = 0; i < panelProperties.Length; i++)
            {
                var panel = panelProperties[i];
                if (panel.key.Equals(kv))
                {
                    DrawPanel(panel.Panel);
                    return;
                }
            }
            UnityEngine.Debug.LogError("不能找到对应的Pannel绘制内容," + kv);
            return;
        }
        else if (notification.name.Equals("ClearPanel"))
        {
            DrawPanel(null);
            return;
        }
        // Any other notification name throws.
        throw new System.Exception("Un handled mvc message received." + notification.name);


    }

    private void DrawPanel(ResourcesPanelBase panel)
    {
        // Hides the previous panel before showing the next one. A null argument falls back to
        // ClearDefault.
        CurrentActived?.Hide();
        if (panel == null)
        {
            CurrentActived = this.ClearDefault; 
        }
        else
        {
            CurrentActived = panel;
        }
        CurrentActived.Show();
    }

    public string[] listNotificationInterests()
    {
        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
        foreach (var item in panelProperties)
        {
            list.Add("DrawResourcePanel" + item.key);
        }
        list.Add("ClearPanel");
        return list.ToArray();
    }

    public void SendNotification(string name, object data)
    {

    }

    [Serializable]
    struct DarwProperties
    {
        public string key;
        public ResourcesPanelBase Panel;
    }
}
