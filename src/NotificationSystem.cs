/*
 * Routes notifications to places and tracks which ones are pushed. Places register through
 * AddPlace. A push picks a place by name, else the last used place, else the place named by the
 * injected default. It records the notification in PushedNotifications before asking the place for
 * a view. Closing fans out to every registered place, and each acts only if it holds a view.
 * Entries leave PushedNotifications when a view's static Destroyed event fires; Initialize
 * subscribes to it and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using UnityEngine;
using Zenject;

namespace Notifications
{
    public class NotificationSystem :
        INotificationSystem,
        IInitializable,
        IDisposable
    {
        /// <summary>
        /// Registered places in registration order; AddPlace keeps duplicates out, and name lookups
        /// return the first match.
        /// </summary>
        [NonSerialized]
        public List<INotificationPlace> NotificationPlaces = new List<INotificationPlace>();

        public Action<Notification> anyNotificationPushed { get; set; }
        public Action<Notification> anyNotificationUpdated { get; set; }

        /// <summary>
        /// Can hold one notification several times, since a repeated push only warns before adding
        /// again; each Remove drops one entry.
        /// </summary>
        public List<Notification> PushedNotifications = new List<Notification>();

        /// <summary>
        /// Name of the fallback place, bound by the container under this id.
        /// </summary>
        [Inject(Id = "DefaultNotificationPlaceName")]
        private string _defaultNotificationPlaceName;

        /// <summary>
        /// Place used by the latest push; cleared when that place is removed, so pushes without a
        /// name then fall back to the default.
        /// </summary>
        private INotificationPlace _lastPlace;

        public void Initialize()
        {
            NotificationBaseView.Destroyed += ViewDestroyed;
        }

        /// <summary>
        /// Removes one entry unless more than one place still reports a view of this notification.
        /// </summary>
        private void ViewDestroyed(NotificationBaseView view)
        {
            if (!IsActiveInMultiplePlaces(view._notification))
                PushedNotifications.Remove(view._notification);
        }

        public void Dispose()
        {
            NotificationBaseView.Destroyed -= ViewDestroyed;
        }

        public NotificationBaseView PushNotification(Notification notification, [CanBeNull] string place = null)
        {
            // Falls back to the last used place and then the default place when the name is null,
            // empty or unknown.
            var notificationPlace = GetPostingPlaceByNameOrDefault(place);

            if (notificationPlace == null)
            {
                Debug.LogError("No place to push notification to");
                return null;
            }

            return PushNotification(notification, notificationPlace);
        }

        public NotificationBaseView PushNotification(Notification notification,
            INotificationPlace notificationPlace)
        {
            // A duplicate push still goes ahead, adding a second entry and creating a second view.
            if (PushedNotifications.Contains(notification))
                Debug.LogWarning("Pushing same notification");

            PushedNotifications.Add(notification);
            // Remembered so later pushes without a place name go to the same place.
            _lastPlace = notificationPlace;

            var view = notificationPlace.PushNotification(notification);
            // Raised only after the place has created its view.
            anyNotificationPushed?.Invoke(notification);
            return view;
        }


        public void UpdateNotificationViewsByNotification(Notification notification)
        {
            // Each live view listens to this event and refreshes only when it holds this same
            // instance.
            anyNotificationUpdated?.Invoke(notification);
        }


        [CanBeNull]
        public List<NotificationBaseView> GetViewsByNotification(Notification notification)
        {
            // Filters places by whether they hold a view, then takes each one's view, giving one
            // view per such place; ToList returns an empty list when none does.
            return GetPostingPlacesByNotification(notification).Where(place => place.IsNotificationPushedOrActive(notification))
                .Select(p => p.GetNotificationViewPushedOrActive(notification)).ToList();
        }

        public async UniTask CloseNotificationAsync(Notification notification, CancellationToken token)
        {
            // Only notifications still recorded as pushed are closed; any others return at once.
            if (PushedNotifications.Find(e => e == notification) != null)
            {
                // All places are closed in parallel; places without a view for this notification
                // do nothing. A cancelled token stops the wait, not the closing already begun.
                await UniTask.WhenAll(NotificationPlaces.Select(place =>
                    CloseNotificationFromPlace(place, notification))).AttachExternalCancellation(token);
            }
        }

        public async UniTask CloseNotificationFromPlace(INotificationPlace place, Notification notification)
        {
            await place.CloseNotificationAsync(notification);
        }


        public void CloseInstantly(Notification notification)
        {
            // Same guard as the async close; every place closes its own view at once, without
            // waiting.
            if (PushedNotifications.Find(e => e == notification) != null)
                NotificationPlaces.ForEach(place => place.CloseInstantlyNotification(notification));
        }

        public void AddPlace(INotificationPlace place)
        {
            // Adding the same place twice is ignored.
            if (!NotificationPlaces.Contains(place))
                NotificationPlaces.Add(place);
        }

        public void RemovePlace(INotificationPlace place)
        {
            NotificationPlaces.Remove(place);

            if (_lastPlace == place)
                _lastPlace = null;
        }

        public void RemoveActiveNotification(Notification notification)
        {
            // Same rule as ViewDestroyed: the entry stays while two or more places hold a view.
            if (!IsActiveInMultiplePlaces(notification))
                PushedNotifications.Remove(notification);
        }

        [CanBeNull]
        private List<INotificationPlace> GetPostingPlacesByNotification(Notification notification)
        {
            return NotificationPlaces.Where(place => place.IsNotificationPushedOrActive(notification)).ToList();
        }

        [CanBeNull]
        private INotificationPlace GetPostingPlaceByNameOrDefault(string name)
        {
            INotificationPlace place = null;

            // Null or empty names skip the lookup and go straight to the fallbacks.
            if (!string.IsNullOrEmpty(name))
                place = GetPlaceByName(name);

            if (place == null && _lastPlace != null)
                place = _lastPlace;

            if (place == null)
                place = GetDefaultNotificationPlace();

            return place;
        }

        public INotificationPlace GetDefaultNotificationPlace()
        {
            return GetPlaceByName(_defaultNotificationPlaceName);
        }

        public bool IsActiveInMultiplePlaces(Notification notification)
        {
            // Example: views in two panels give a count of 2, so true; a view in one panel gives
            // 1, so false.
            return IsActiveInPlacesNumber(notification) > 1;
        }

        public int IsActiveInPlacesNumber(Notification notification)
        {
            return NotificationPlaces.Count(place => place.IsNotificationPushedOrActive(notification));
        }

        [CanBeNull]
        public INotificationPlace GetPlaceByName(string name)
        {
            // Case-insensitive, culture-invariant match; if two places share a name, the one
            // registered first wins.
            return NotificationPlaces.Find(p => p.GetPlaceName().Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
