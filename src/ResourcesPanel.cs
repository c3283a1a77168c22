/*
 * Tab strip mediator that registers with Notifications in Start and wires each tab. Switching a
 * tab on sends "DrawResourcePanel" plus the tab's GameObject name with null data, e.g. a tab named
 * "Particles" sends "DrawResourcePanelParticles". Its declared interests are the tab names plus
 * "Create", and incoming notifications are only logged.
 */
using System;
using System.Collections.Generic;
using TalbevikCor.MVC.Patterns;
using TalbevikCor.MVC.Interfaces;
using UnityEngine;
using static Vision.MovieDirector.Editor;
using System.Linq;

public class ResourcesPanel : MonoBehaviour, IMediator
{
    [SerializeField]
    private ResourcesPanelTabitem[] messageButtons;

    public string mediatorName { get; set; } = nameof(ResourcesPanel);

    public void HandleNotification(Notification notification)
    {

        Debug.Log(mediatorName + " rev :" + notification.name);
        // No case is handled, so every notification ends here after the log line.
        switch (notification.name)
        {

            default:
                break;
        }
    }

    public string[] listNotificationInterests()
    {
        List<string> lst = new List<string>();

        for (int i = 0; i < this.messageButtons.Length; i++)
        {
            lst.Add(messageButtons[i].name);
        }
        lst.Add("Create");
        return lst.ToArray();
    }

    public void SendNotification(string name, object data)
    {
        Notifications.SendNotification(name, data);
    }

    void Start()
    {
        Notifications.RegisterMediator(this);

        for (int i = 0; i < messageButtons.Length; i++)
        {
            ResourcesPanelTabitem resourcesPanelMessageBoxButton = messageButtons[i];

            // Read once per iteration into a local that the lambda captures, so every listener
            // sends its own tab's name.
            string btnName = resourcesPanelMessageBoxButton.name;

            resourcesPanelMessageBoxButton.OnValueChanged.AddListener(ison =>
            {
                // Only the tab being switched on sends; the one switched off stays silent.
                if (ison)
                {

                    SendNotification($"DrawResourcePanel{btnName}", null);
                }
            }
            );
        }

    }

    internal void MessageButtonsSetStates(bool enabled, params string[] btns)
    {
        // Names that match no tab are ignored, and an empty list changes nothing.
        List<string> arr = new List<string>(btns);
        int len = this.messageButtons.Length;
        for (int i = 0; i < len; i++)
        {
            var item = messageButtons[i];
            if (arr.Contains(item.name))
            {
                item.gameObject.SetActive(enabled);
            }
        }
    }
}
