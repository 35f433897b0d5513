/*
 * Displays one notification in a UI prefab and destroys itself when done. The panel instantiates
 * it, calls Inject to subscribe to the system's update event, then calls Set to bind a
 * Notification and a display time. When its ViewMono reports Opened, the view marks the
 * notification as shown and starts a countdown that destroys it. Refreshes rewrite the texts and
 * icon and restart or reopen a visible view. OnDestroy detaches from events and raises the static
 * Destroyed event.
 */
using System;
using System.Threading;
using Architecture;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Notifications
{
    [RequireComponent(typeof(ViewMono))]
    public class NotificationBaseView : MonoBehaviour
    {
        [SerializeField] private Image IconImage;

        [SerializeField] private TextMeshProUGUI TitleTMP;

        [SerializeField] private TextMeshProUGUI DescTMP;

        public UnityEvent OnNotificationClickedUE;
        public Action OnNotificationClicked;

        /// <summary>
        /// Seconds an opened view lives before destroying itself; written by Set and read by the
        /// timer.
        /// </summary>
        private float _shownForSeconds;

        /// <summary>
        /// Replaced on every timer start so only the latest countdown can destroy the view.
        /// </summary>
        private CancellationTokenSource _timerCts;

        /// <summary>
        /// Read by the system and the panel, which match views to notifications by reference.
        /// </summary>
        public Notification _notification;


        [HideInInspector]
        public ViewMono ViewMono;
        /// <summary>
        /// Static, so it fires for every view; the system and each panel subscribe to drop the
        /// destroyed view from their lists.
        /// </summary>
        public static Action<NotificationBaseView> Destroyed;

        [Inject]
        private INotificationSystem _notificationSystem;

        private void Awake()
        {
            if (ViewMono == null)
                ViewMono = GetComponent<ViewMono>();
            ViewMono.StateChanged += ViewStateChanged;
        }

        /// <summary>
        /// The panel calls this right after instantiation; OnDestroy unsubscribes from the system
        /// stored here.
        /// </summary>
        public void Inject(INotificationSystem notificationSystem)
        {
            _notificationSystem = notificationSystem;
            _notificationSystem.anyNotificationUpdated += NotificationUpdated;
        }

        /// <summary>
        /// Matched by reference, so only views of this same Notification instance refresh.
        /// </summary>
        private void NotificationUpdated(Notification notification)
        {
            if (notification == _notification)
                RefreshView();
        }

        public void ClickNotification()
        {
            OnNotificationClickedUE?.Invoke();
            OnNotificationClicked?.Invoke();
        }

        private void ViewStateChanged(ViewState? old, ViewState newState)
        {
            switch (newState)
            {
                case ViewState.Opened:
                    _notification.WasShown = true;
                    StartDestroyTimer().Forget();
                    break;

                // Closed is also entered right after creation, with no prior state, so the view is
                // destroyed only when it is closed after that, whether open or still queued.
                case ViewState.Closed when old != null:
                    Destroy(gameObject);
                    break;
            }
        }

        /// <summary>
        /// Must run before any state change or refresh, since both read _notification.
        /// </summary>
        public void Set(Notification notification, float timeShownForSeconds, Action onClicked = null)
        {
            _notification = notification;
            _shownForSeconds = timeShownForSeconds;
            RefreshView();
        }

        public async UniTask StartDestroyTimer()
        {
            // Cancelling the previous source stops an earlier countdown, so a restart does not
            // destroy the view early.
            _timerCts?.Cancel();

            _timerCts = TaskEx.RefreshAndLinkWith(ref _timerCts);

            await StartDestroyTimerCore(_timerCts.Token);
        }

        private async UniTask StartDestroyTimerCore(CancellationToken token)
        {
            // Example: 2.5 seconds becomes a 2500 ms delay; ignoring time scale keeps it counting
            // in real time even when the game's time scale is zero.
            await UniTask.Delay(TimeSpan.FromMilliseconds(_shownForSeconds * 1000), ignoreTimeScale: true,
                delayTiming: PlayerLoopTiming.Update, cancellationToken: token);

            // Stops here if this countdown was replaced or the view is being destroyed.
            if (token.IsCancellationRequested)
                return;

            if (ViewMono.gameObject == null)
                return;

            // Destroys the object directly rather than closing through ViewMono; OnDestroy then
            // notifies listeners.
            Destroy(gameObject);
        }

        /// <summary>
        /// Cancelling the timer stops a pending countdown, and raising Destroyed lets the system
        /// and the panel forget this view.
        /// </summary>
        private void OnDestroy()
        {
            ViewMono.StateChanged -= ViewStateChanged;

            _notificationSystem.anyNotificationUpdated -= NotificationUpdated;
            _timerCts?.Cancel();

            Destroyed?.Invoke(this);
        }

        public void RefreshView()
        {
            // A refresh restarts the timer of an open view, and a view that is closing is reopened,
            // which restarts it, so updated content stays visible.
            if (ViewMono.IsOpened())
                StartDestroyTimer().Forget();

            if (ViewMono.CurrentState == ViewState.Closing)
                ViewMono.OpenAsync().Forget();

            // Removing before adding keeps the callback attached once, however often RefreshView
            // runs.
            if (_notification.onClicked != null)
            {
                OnNotificationClicked -= _notification.onClicked;
                OnNotificationClicked += _notification.onClicked;
            }

            if (TitleTMP != null)
            {
                // An empty title hides its text object instead of showing a blank line; the
                // description follows the same rule.
                if (string.IsNullOrEmpty(_notification.Title))
                {
                    TitleTMP.gameObject.SetActive(false);
                }
                else
                {
                    TitleTMP.SetText(_notification.Title);
                    TitleTMP.gameObject.SetActive(true);
                }
            }

            if (DescTMP != null)
            {
                if (string.IsNullOrEmpty(_notification.Description))
                {
                    DescTMP.gameObject.SetActive(false);
                }
                else
                {
                    DescTMP.SetText(_notification.Description);
                    DescTMP.gameObject.SetActive(true);
                }
            }

            if (IconImage != null)
            {
                // Without a sprite the icon object is hidden.
                if (_notification.Sprite == null)
                {
                    IconImage.gameObject.SetActive(false);
                }
                else
                {
                    IconImage.sprite = _notification.Sprite;
                    IconImage.gameObject.SetActive(true);
                }
            }
        }
    }
}
