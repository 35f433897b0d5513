/*
 * Drives the notification module through the stub engine: SetUp installs a fresh container and
 * resolves the system, and tests build panels, usually call Start, then push, update or close
 * notifications and run 1/60 s frames. A destroyed view compares equal to null only after the
 * frame that carries out its Destroy. TearDown disposes the container's disposables. Time.time is
 * never reset, so checks count only the frames run within the test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Architecture;
using Cysharp.Threading.Tasks;
using Notifications;
using NUnit.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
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

    /// <summary>
    /// Builds an active panel, injected and awoken at once; the defaults make a place named Main
    /// that shows one view at a time for 1 s.
    /// </summary>
    private NotificationsPanelUI Panel(string name = "Main", int viewStackLimit = 1, float seconds = 1)
    {
        return NotificationsScene.Build(_container, name, viewStackLimit, seconds);
    }

    /// <summary>
    /// Runs Initialize on the container's IInitializable bindings; every test that pushes calls it
    /// after building its panels.
    /// </summary>
    private void Start()
    {
        _container.Resolve<InitializableManager>().Initialize();
    }

    /// <summary>
    /// Runs 1/60 s frames until their float sum reaches seconds, so 0.1 s is about six frames,
    /// maybe one more from rounding.
    /// </summary>
    private static void Frames(float seconds)
    {
        for (var time = 0f; time < seconds; time += 1 / 60f)
            Engine.RunFrame(1 / 60f);
    }

    /// <summary>
    /// Pushes a blank notification by place name and returns it, so a test can ask a panel whether
    /// it holds it.
    /// </summary>
    private Notification Push(string place)
    {
        var notification = new Notification();
        _system.PushNotification(notification, place);
        return notification;
    }

    /// <summary>
    /// Gives the text or image of each child in order, which NotificationsScene makes Title,
    /// Description, Icon: indexes 0, 1 and 2.
    /// </summary>
    private static Component[] Parts(NotificationBaseView view)
    {
        return view.transform.Cast<Transform>()
            .Select(t => (Component)t.GetComponent<TextMeshProUGUI>() ?? t.GetComponent<Image>()).ToArray();
    }

    [Test]
    public void PushedNotificationOpensAndIsDestroyedAfterItsDisplayTime()
    {
        Panel(seconds: 1);
        Start();

        var view = _system.PushNotification(new Notification { Title = "Saved" });
        Frames(0.1f);
        Assert.That(view.ViewMono.IsOpened());
        // With a 1 s display time, the view is still there after 0.9 s and gone after 1.1 s, and
        // its tracking ends with it.
        Frames(0.8f);
        Assert.That(view != null);
        Frames(0.2f);
        Assert.That(view == null);
        Assert.That(((NotificationSystem)_system).PushedNotifications, Is.Empty);
    }

    [Test]
    public void PushFallsBackToTheLastPlaceThenToTheDefaultPlace()
    {
        var main = Panel();
        var side = Panel("Side");
        Start();

        // A name differing only in case reaches Side; null or unknown names then fall back to the
        // last place used.
        Push("side");
        Assert.That(side.IsNotificationPushedOrActive(Push(null)));
        Assert.That(side.IsNotificationPushedOrActive(Push("unknown")));
        _system.RemovePlace(side);
        // With Side removed, an empty name falls back to the default place, Main.
        Assert.That(main.IsNotificationPushedOrActive(Push("")));
    }

    [Test]
    public void PushWithNoPlaceReturnsNull()
    {
        Start();

        Assert.That(_system.PushNotification(new Notification()), Is.Null);
    }

    [Test]
    public void PushIsAnnouncedAndARepeatedPushIsTrackedTwice()
    {
        Panel();
        Start();
        var pushed = new List<Notification>();
        _system.anyNotificationPushed += pushed.Add;

        var notification = new Notification();
        _system.PushNotification(notification);
        // The same object pushed twice raises the event twice and is tracked twice.
        _system.PushNotification(notification);

        Assert.That(pushed, Is.EqualTo(new[] { notification, notification }));
        Assert.That(((NotificationSystem)_system).PushedNotifications, Is.EqualTo(pushed));
    }

    [Test]
    public void QueuedViewsOpenInOrderWithinTheStackLimitAndTimeCountsFromOpening()
    {
        Panel(viewStackLimit: 2, seconds: 1);
        Start();

        // With limit 2 and 1 s, views[0] leaves near 0.5 s and views[2] opens. views[1], whose 0
        // takes the 1 s default, leaves near 1 s and views[3] opens. views[2] still lives at 1.2 s
        // because its second counts from its opening.
        var views = new[] { 0.5f, 0, 0, 0 }
            .Select(time => _system.PushNotification(new Notification { customTime = time })).ToArray();
        Frames(0.1f);
        Assert.That(views.Select(v => v.ViewMono.IsOpened()), Is.EqualTo(new[] { true, true, false, false }));
        Assert.That(views[2].gameObject.activeSelf, Is.False);
        Frames(0.5f);
        Assert.That(views[0] == null && views[2].ViewMono.IsOpened() && !views[3].ViewMono.IsOpened());
        Frames(0.6f);
        Assert.That(views[1] == null && views[2] != null && views[3].ViewMono.IsOpened());
    }

    [Test]
    public void ViewShowsTitleDescriptionAndIconAndHidesWhatIsEmpty()
    {
        Panel(viewStackLimit: 2);
        Start();
        var sprite = new Sprite();

        var full = Parts(_system.PushNotification(new Notification { Title = "Saved", Description = "Done", Sprite = sprite }));
        // Limit 2 opens both; the blank one has no title, description or sprite, so all three
        // parts are hidden.
        var empty = Parts(_system.PushNotification(new Notification()));

        Assert.That(((TextMeshProUGUI)full[0]).text, Is.EqualTo("Saved"));
        Assert.That(((TextMeshProUGUI)full[1]).text, Is.EqualTo("Done"));
        Assert.That(((Image)full[2]).sprite == sprite);
        Assert.That(full.Select(part => part.gameObject.activeSelf), Is.All.True);
        Assert.That(empty.Select(part => part.gameObject.activeSelf), Is.All.False);
    }

    [Test]
    public void UpdateRefreshesOnlyTheUpdatedNotificationsViewsAndRestartsTheirTime()
    {
        Panel(viewStackLimit: 2, seconds: 1);
        Start();
        var updated = new List<Notification>();
        _system.anyNotificationUpdated += updated.Add;
        var notification = new Notification { Title = "Saved" };
        var view = _system.PushNotification(notification);
        var other = _system.PushNotification(new Notification { Title = "Other" });

        Frames(0.6f);
        // The update at 0.6 s restarts only this view's 1 s, so at 1.2 s the other is gone and
        // this one stays, retitled.
        notification.Title = "Saved again";
        _system.UpdateNotificationViewsByNotification(notification);
        Frames(0.6f);

        Assert.That(updated, Is.EqualTo(new[] { notification }));
        Assert.That(other == null && view != null);
        Assert.That(((TextMeshProUGUI)Parts(view)[0]).text, Is.EqualTo("Saved again"));
    }

    [Test]
    public void UpdateReopensAClosingView()
    {
        Panel();
        Start();
        var notification = new Notification();
        var view = _system.PushNotification(notification);
        Frames(0.1f);

        // Closing starts synchronously; the update comes before ViewMono's one-frame Closing ends,
        // so the view ends up Opened.
        _system.CloseNotificationAsync(notification, CancellationToken.None).Forget();
        Assert.That(view.ViewMono.CurrentState, Is.EqualTo(ViewState.Closing));
        _system.UpdateNotificationViewsByNotification(notification);
        Frames(0.1f);

        Assert.That(view.ViewMono.IsOpened());
    }

    [Test]
    public void CloseNotificationAsyncClosesItsViewsInEveryPlaceQueuedOnesToo()
    {
        Panel();
        var side = Panel("Side");
        Start();
        var notification = new Notification();
        var first = _system.PushNotification(new Notification());
        var queued = _system.PushNotification(notification);
        // Main shows one view at a time, so here the notification waits behind first while it
        // opens in Side.
        var open = _system.PushNotification(notification, side);
        Frames(0.1f);

        _system.CloseNotificationAsync(notification, CancellationToken.None).Forget();
        Assert.That(queued.ViewMono.CurrentState == ViewState.Closing && open.ViewMono.CurrentState == ViewState.Closing);
        Frames(0.1f);
        Assert.That(queued == null && open == null && first != null);

        // Main's queue still moves: the next push opens once first's 1 s ends.
        var next = _system.PushNotification(new Notification());
        Frames(1);
        Assert.That(first == null && next.ViewMono.IsOpened());
    }

    [Test]
    public void CloseInstantlyAndCloseFromPlaceLeaveOtherViewsAndUnpushedNotificationsAlone()
    {
        var main = Panel(viewStackLimit: 2);
        var side = Panel("Side");
        Start();
        var notification = new Notification();
        var inMain = _system.PushNotification(notification);
        var inSide = _system.PushNotification(notification, side);
        // notPushed bypasses the system, and queued is Main's third view, beyond its limit of 2.
        var notPushed = main.PushNotification(new Notification());
        var queuedNotification = new Notification();
        var queued = _system.PushNotification(queuedNotification, main);
        Frames(0.1f);

        _system.CloseNotificationFromPlace(side, notification).Forget();
        Frames(0.1f);
        Assert.That(inSide == null && inMain.ViewMono.IsOpened());

        // CloseInstantly makes inMain Closed at once and, after a frame, removes queued too; the
        // calls for the unpushed notification leave its view open.
        _system.CloseInstantly(notification);
        _system.CloseInstantly(queuedNotification);
        _system.CloseInstantly(notPushed._notification);
        _system.CloseNotificationAsync(notPushed._notification, CancellationToken.None).Forget();
        Assert.That(inMain.ViewMono.CurrentState, Is.EqualTo(ViewState.Closed));
        Frames(0.1f);
        Assert.That(inMain == null && queued == null && notPushed.ViewMono.IsOpened());
    }

    [Test]
    public void ClickCallsEachHandlerOnceHoweverOftenTheViewWasRefreshed()
    {
        Panel();
        Start();
        var calls = 0;
        // The values 1, 10 and 100 tell the handlers apart; 111 means the two refreshes added none
        // of them again.
        var notification = new Notification { onClicked = () => calls += 1 };
        var view = _system.PushNotification(notification);
        view.OnNotificationClicked += () => calls += 10;
        view.OnNotificationClickedUE.AddListener(() => calls += 100);
        Frames(0.1f);

        _system.UpdateNotificationViewsByNotification(notification);
        _system.UpdateNotificationViewsByNotification(notification);
        view.ClickNotification();

        Assert.That(calls, Is.EqualTo(111));
    }

    [Test]
    public void PanelRegistersOnAwakeClearingPlaceholdersAndUnregistersWhenDestroyed()
    {
        var first = Panel("Side");
        var second = Panel("side");
        // A zero-length frame carries out pending Destroy calls, emptying Content without
        // advancing time; no Start is needed for lookup.
        Engine.RunFrame(0);

        Assert.That(first.transform.Cast<Transform>().Single(), Is.Empty);
        // Lookup ignores case and returns the first match; adding a registered place again adds no
        // entry; with no panel named Main there is no default.
        Assert.That(_system.GetPlaceByName("SIDE"), Is.SameAs(first));
        _system.AddPlace(first);
        Assert.That(((NotificationSystem)_system).NotificationPlaces, Is.EqualTo(new[] { first, second }));
        Assert.That(_system.GetDefaultNotificationPlace(), Is.Null);

        Object.Destroy(first.gameObject);
        Engine.RunFrame(0);
        // Once the frame destroys first, lookup finds second.
        Assert.That(_system.GetPlaceByName("Side"), Is.SameAs(second));
    }

    [Test]
    public void NotificationShownInTwoPlacesStaysTrackedUntilShownInOne()
    {
        Panel();
        var side = Panel("Side");
        Start();
        var notification = new Notification();
        _system.PushNotification(notification);
        var inSide = _system.PushNotification(notification, side);
        var tracked = ((NotificationSystem)_system).PushedNotifications;

        Assert.That(_system.GetViewsByNotification(notification), Has.Count.EqualTo(2));
        Assert.That(side.GetNotificationViewPushedOrActive(notification), Is.SameAs(inSide));
        Assert.That(_system.IsActiveInPlacesNumber(notification), Is.EqualTo(2));
        // Shown in two places, the notification keeps both tracked entries after one removal.
        _system.RemoveActiveNotification(notification);
        Assert.That(tracked, Has.Count.EqualTo(2));

        Object.Destroy(inSide.gameObject);
        Engine.RunFrame(0);
        Assert.That(_system.IsActiveInMultiplePlaces(notification), Is.False);
        // With the Side view destroyed it shows in one place, and removal then clears tracking.
        _system.RemoveActiveNotification(notification);
        Assert.That(tracked, Is.Empty);
    }
}
