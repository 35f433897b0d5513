/*
 * Declares a place that shows notification views: it has a name, creates a view for each pushed
 * notification, and finds or closes that view.
 */
using Cysharp.Threading.Tasks;

namespace Notifications
{
    public interface INotificationPlace
    {
        string GetPlaceName();

        NotificationBaseView PushNotification(Notification notification);

        UniTask CloseNotificationAsync(Notification notification);

        bool IsNotificationPushedOrActive(Notification notification);

        void CloseInstantlyNotification(Notification notification);

        NotificationBaseView GetNotificationViewPushedOrActive(Notification notification);
    }
}
