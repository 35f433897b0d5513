/*
 * Zenject hands the string given to Install to the constructor; Program and the tests pass "Main".
 */
using Zenject;

namespace Notifications
{
    /// <summary>
    /// Binds the notification system and the name of its default place.
    /// </summary>
    public class NotificationsInstaller : Installer<string, NotificationsInstaller>
    {
        private readonly string _defaultNotificationPlaceName;

        public NotificationsInstaller(string defaultNotificationPlaceName)
        {
            _defaultNotificationPlaceName = defaultNotificationPlaceName;
        }

        public override void InstallBindings()
        {
            // One shared NotificationSystem is bound to each of its interfaces, which is what
            // INotificationSystem resolves to.
            Container.BindInterfacesTo<NotificationSystem>().AsSingle();
            Container.BindInstance(_defaultNotificationPlaceName).WithId("DefaultNotificationPlaceName");
        }
    }
}
