/*
 * Holds one notification's texts, icon, click callback, shown flag and optional display time.
 */
using System;
using UnityEngine;

namespace Notifications
{
    public class Notification
    {
        public string Title = "";
        public string Description = "";
        public float customTime { get; set; }
        public bool WasShown;

        /// <summary>
        /// A time of zero or less counts as unset, so the place's default time applies.
        /// </summary>
        public bool IsCustomTimeSet()
        {
            return customTime > 0;
        }

        public string spriteName;
        public Sprite Sprite;
        public bool isSprite;
        public Action onClicked;
    }
}
