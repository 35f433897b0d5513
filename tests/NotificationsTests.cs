using Notifications;
using NUnit.Framework;
using UnityEngine;
using Zenject;

public class NotificationsTests
{
    private DiContainer _container;
    private INotificationSystem _system;

    [SetUp]
    public void SetUp()
    {
        _container = new DiContainer();
        ZenjectManagersInstaller.Install(_container);
        NotificationsInstaller.Install(_container, "Main");
        _system = _container.Resolve<INotificationSystem>();
    }

    [TearDown]
    public void TearDown()
    {
        _container.Resolve<DisposableManager>().Dispose();
    }

    private NotificationsPanelUI Panel(string name = "Main", int viewStackLimit = 1, float seconds = 1)
    {
        return NotificationsScene.Build(_container, name, viewStackLimit, seconds);
    }

    private void Start()
    {
        _container.Resolve<InitializableManager>().Initialize();
    }

    private static void Frames(float seconds)
    {
        for (var time = 0f; time < seconds; time += 1 / 60f)
            Engine.RunFrame(1 / 60f);
    }

    [Test]
    public void PushedNotificationOpensAndIsDestroyedAfterItsDisplayTime()
    {
        Panel(seconds: 1);
        Start();

        var view = _system.PushNotification(new Notification { Title = "Saved" });
        Frames(0.1f);
        Assert.That(view.ViewMono.IsOpened());
        Frames(0.8f);
        Assert.That(view != null);
        Frames(0.2f);
        Assert.That(view == null);
    }
}
