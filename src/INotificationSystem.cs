/*
 * Declares the appearing mode and state enums and the contract of the notification system. The
 * system routes notifications to named places and tracks which are pushed. It broadcasts push and
 * update events and closes views across places.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;

namespace Notifications
{
    public enum NotificationAppearingMode
    {
        DEFAULT,
        AGGRESSIVE
    }

    public enum NotificationState
    {
        NOT_SHOWN,
        SHOWN,
        CLOSED
    }

    public interface INotificationSystem
    {
        Action<Notification> anyNotificationPushed { get; set; }
        Action<Notification> anyNotificationUpdated { get; set; }

        /// <summary>
        /// A null place name leaves the choice of place to the implementation.
        /// </summary>
        NotificationBaseView PushNotification(Notification notification, [CanBeNull] string place = null);

        NotificationBaseView PushNotification(Notification notification, INotificationPlace notificationPlace);

        void UpdateNotificationViewsByNotification(Notification notification);

        UniTask CloseNotificationAsync(Notification controlledNotification, CancellationToken token);

        void RemoveActiveNotification(Notification notification);

        void CloseInstantly(Notification notification);

        List<NotificationBaseView> GetViewsByNotification(Notification notification);

        UniTask CloseNotificationFromPlace(INotificationPlace place, Notification notification);

        void AddPlace(INotificationPlace place);

        void RemovePlace(INotificationPlace place);

        INotificationPlace GetDefaultNotificationPlace();

        bool IsActiveInMultiplePlaces(Notification notification);

        /// <summary>
        /// Returns a count, not a bool: the number of places that hold a view of the notification.
        /// </summary>
        int IsActiveInPlacesNumber(Notification notification);

        [CanBeNull]
        INotificationPlace GetPlaceByName(string name);
    }
}
