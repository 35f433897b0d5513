/*
 * Shows notifications in one panel as a queue, with a limit on how many views are open at once.
 * Each push instantiates a view under the content panel, sets its timer, hides it and enqueues it.
 * A single processing loop runs while the queue has items and opens the next view whenever fewer
 * than ViewStackLimit views are open. Every view stays in _allViews, which answers lookups by
 * notification, until it finishes closing or is destroyed. The panel registers with the system on
 * Awake when configured and unregisters on destroy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Architecture;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using UnityEngine;
using Zenject;

namespace Notifications
{
    public class NotificationsPanelUI : MonoBehaviour, INotificationPlace
    {
        [SerializeField] private NotificationBaseView NotificationPrefab;
        [SerializeField] private GameObject notificationContentPanel;

        /// <summary>
        /// Example: with a limit of 2 and two open views, a third stays queued until one of them
        /// closes.
        /// </summary>
        [SerializeField, Range(1, 50)] private int ViewStackLimit = 1;

        /// <summary>
        /// Display time in seconds, used when a notification sets no custom time.
        /// </summary>
        public float DefaultNotificationDestroyTimerSec = 1;

        /// <summary>
        /// Matched case-insensitively by the system's name lookup.
        /// </summary>
        public string PlaceName;

        [SerializeField] private bool AddToNotificationSystemOnAwake = true;

        [Inject]
        private INotificationSystem _notificationSystem;

        [CanBeNull]
        private CancellationTokenSource _cts;

        private void Awake()
        {
            if (AddToNotificationSystemOnAwake)
                _notificationSystem.AddPlace(this);

            // Clears any children already in the content panel before views are added.
            notificationContentPanel.transform.DestroyChildren();

            NotificationBaseView.Destroyed += NotificationBaseViewDestroyed;
        }

        private void OnDestroy()
        {
            NotificationBaseView.Destroyed -= NotificationBaseViewDestroyed;
            _notificationSystem.RemovePlace(this);
        }

        private void NotificationBaseViewDestroyed(NotificationBaseView view)
        {
            _allViews.Remove(view);
        }

        /// <summary>
        /// First in, first out: views open in push order.
        /// </summary>
        private Queue<NotificationBaseView> _queuedStack = new Queue<NotificationBaseView>();

        /// <summary>
        /// Holds queued and open views alike; lookups search it, and the stack limit counts the
        /// open views in it.
        /// </summary>
        private List<NotificationBaseView> _allViews = new List<NotificationBaseView>();

        public NotificationBaseView PushNotification(Notification notification)
        {
            var notificationBaseView = CreateNotification();

            notificationBaseView.Set(notification,
                notification.IsCustomTimeSet()
                    ? notification.customTime
                    : DefaultNotificationDestroyTimerSec, onClicked: null);

            // Starts hidden, so it waits in the queue until the loop opens it.
            notificationBaseView.ViewMono.CloseInstantly();

            _queuedStack.Enqueue(notificationBaseView);
            _allViews.Add(notificationBaseView);

            if (_queuedStack.Count > 0)
            {
                // Starts a loop only when none is running; a running loop picks the new view up
                // from the queue. The token ends when this panel is destroyed.
                if (_cts == null || _cts.IsCancellationRequested)
                {
                    _cts = this.GetCancellationTokenOnDestroy().LinkWithEx();
                    // Not awaited: the loop runs on the player loop while the push returns the
                    // view at once.
                    ProcessStackCore(_cts.Token);
                }
            }

            return notificationBaseView;
        }

        private async UniTask ProcessStackCore(CancellationToken token)
        {
            while (_queuedStack.Count > 0)
            {
                // Polled every Update until fewer than ViewStackLimit views are open.
                await UniTask.WaitUntil(() => !IsActiveReachedStackLimit(),
                    cancellationToken: token, timing: PlayerLoopTiming.Update);

                if (token.IsCancellationRequested)
                    return;

                if (_queuedStack.TryPeek(out var next))
                {
                    // Views destroyed while still queued are dropped without opening.
                    if (next == null || next.gameObject == null)
                    {
                        _queuedStack.Dequeue();
                        continue;
                    }
                }

                // Not awaited: FireNotification dequeues the view before its first await, so the
                // loop sees the shorter queue at once.
                FireNotification(token);
            }

            // Clearing _cts after the queue drains lets the next push start a new loop.
            _cts.Dispose();
            _cts = null;
        }

        private bool IsActiveReachedStackLimit()
        {
            // Only open views count; queued and closed ones do not use up the limit. With a limit
            // of 1 and one open view this returns true and the loop waits.
            return _allViews.Count(a => a.ViewMono.IsOpened()) >= ViewStackLimit;
        }

        private async UniTask FireNotification(CancellationToken token)
        {
            var notificationBaseView = _queuedStack.Dequeue();

            if (notificationBaseView == null)
                return;

            var view = notificationBaseView.GetComponent<ViewMono>();
            await view.OpenAsync();

            // Waits until the view closes, whether by its timer, a close call or destruction, then
            // stops tracking it.
            await UniTask.WaitUntil(() => view == null || view.CurrentState == ViewState.Closed,
                cancellationToken: token, timing: PlayerLoopTiming.Update);

            _allViews.Remove(notificationBaseView);
        }

        public async UniTask CloseNotificationAsync(Notification notification)
        {
            // Acts on the first tracked view for the notification and does nothing when none is
            // found.
            var target = GetViewByNotification(notification);
            if (target != null)
            {
                var view = target.GetComponent<ViewMono>();
                if (view != null)
                {
                    await view.CloseAsync();
                }
            }
        }

        public void CloseInstantlyNotification(Notification notification)
        {
            var target = GetViewByNotification(notification);
            if (target != null)
            {
                var view = target.GetComponent<ViewMono>();
                if (view != null)
                {
                    view.CloseInstantly();
                }
            }
        }

        /// <summary>
        /// True for queued views too, not only open ones.
        /// </summary>
        public bool IsNotificationPushedOrActive(Notification notification)
        {
            return GetViewByNotification(notification) != null;
        }

        public NotificationBaseView GetNotificationViewPushedOrActive(Notification notification)
        {
            return GetViewByNotification(notification);
        }

        [CanBeNull]
        public NotificationBaseView GetViewByNotification(Notification notification)
        {
            // Matched by reference; if one notification was pushed repeatedly, the oldest tracked
            // view is returned.
            return _allViews.Find(v => v._notification == notification);
        }

        private NotificationBaseView CreateNotification()
        {
            var notificationBaseView = Instantiate(NotificationPrefab, notificationContentPanel.transform);
            // Connects the view to the system's update event before Set triggers its first
            // refresh.
            notificationBaseView.Inject(_notificationSystem);
            return notificationBaseView;
        }

        public string GetPlaceName()
        {
            return PlaceName;
        }
    }
}
