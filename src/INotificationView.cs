/*
 * Declares a view bound to a notification, exposing its GameObject and view state.
 */
using Architecture;
using UnityEngine;

namespace Notifications
{
    public interface INotificationView
    {
        public Notification Notification { get; set; }
        GameObject GetGameObject();
        ViewState GetState();
    }
}
