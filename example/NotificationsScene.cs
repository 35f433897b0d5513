using Architecture;
using Notifications;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Builds what a scene and a prefab file hold: a notification view prefab, and a panel that the
/// container injects before it awakes.
/// </summary>
public static class NotificationsScene
{
    public static NotificationsPanelUI Build(DiContainer container, string placeName, int viewStackLimit,
        float defaultNotificationDestroyTimerSec)
    {
        // A prefab lives outside the running scene, so it never awakes; its copies do.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var viewObject = new GameObject("NotificationView");
        viewObject.transform.SetParent(prefabs.transform);
        viewObject.AddComponent<ViewMono>();
        var view = viewObject.AddComponent<NotificationBaseView>();
        SetField(view, "TitleTMP", AddChild(viewObject, "Title").AddComponent<TextMeshProUGUI>());
        SetField(view, "DescTMP", AddChild(viewObject, "Description").AddComponent<TextMeshProUGUI>());
        SetField(view, "IconImage", AddChild(viewObject, "Icon").AddComponent<Image>());
        view.OnNotificationClickedUE = new UnityEvent();

        var panelObject = new GameObject("NotificationsPanel");
        panelObject.SetActive(false);
        var panel = panelObject.AddComponent<NotificationsPanelUI>();
        SetField(panel, "NotificationPrefab", view);
        var content = AddChild(panelObject, "Content");
        // A preview item left in the content panel, which the panel clears as it awakes.
        AddChild(content, "Placeholder");
        SetField(panel, "notificationContentPanel", content);
        SetField(panel, "ViewStackLimit", viewStackLimit);
        panel.PlaceName = placeName;
        panel.DefaultNotificationDestroyTimerSec = defaultNotificationDestroyTimerSec;
        container.Inject(panel);
        panelObject.SetActive(true);
        return panel;
    }

    private static GameObject AddChild(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, System.Reflection.BindingFlags.Instance |
                                        System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}
