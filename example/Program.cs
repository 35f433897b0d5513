using System;
using System.Collections.Generic;
using System.Globalization;
using Notifications;
using UnityEngine;
using Zenject;

// Does the host's part: installs the module, builds the scene, pushes each "Title|Description|seconds"
// given on the command line and runs frames of 1/60 s until no view is left.
var container = new DiContainer();
ZenjectManagersInstaller.Install(container);
NotificationsInstaller.Install(container, "Main");
NotificationsScene.Build(container, "Main", viewStackLimit: 1, defaultNotificationDestroyTimerSec: 2);
container.Resolve<InitializableManager>().Initialize();

var system = container.Resolve<INotificationSystem>();
NotificationBaseView.Destroyed += view => Console.WriteLine($"{Time.time:0.00}s {view._notification.Title}: destroyed");
var views = new List<NotificationBaseView>();
foreach (var arg in args)
{
    var parts = arg.Split('|');
    var notification = new Notification
    {
        Title = parts[0],
        Description = parts.Length > 1 ? parts[1] : "",
        customTime = parts.Length > 2 ? float.Parse(parts[2], CultureInfo.InvariantCulture) : 0
    };
    var view = system.PushNotification(notification);
    Console.WriteLine($"{Time.time:0.00}s {notification.Title}: pushed");
    view.ViewMono.StateChanged += (_, state) => Console.WriteLine($"{Time.time:0.00}s {notification.Title}: {state}");
    views.Add(view);
}

while (views.Exists(view => view != null))
    Engine.RunFrame(1 / 60f);

container.Resolve<DisposableManager>().Dispose();
