/*
 * Describes a local notification: id, title, text, icon, notify time and a type tag.
 */
using System;

namespace Employment.Mobile.Base.Portable
{
    public class LocalNotification
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Text { get; set; }

        public string Icon { get; set; }

        public DateTime NotifyTime { get; set; }

        public string MyType { get; set; }
    }
}
