// Stand-in for CommunityToolkit.WinUI.Notifications (Windows toast notifications, not served here):
// the builder collects texts and arguments, Show() displays nothing and no activation ever comes.
// ToastArguments.Parse reads the toolkit's "key=value;key2=value2" form (%25, %3B, %3D escaped).
// Only what 004_ObteTo uses.
using System;
using System.Collections.Generic;

namespace CommunityToolkit.WinUI.Notifications
{
    public delegate void OnActivated(ToastNotificationActivatedEventArgsCompat e);

    public class ToastNotificationActivatedEventArgsCompat
    {
        public string Argument { get; internal set; }
    }

    public static class ToastNotificationManagerCompat
    {
        /// <summary>
        /// Handlers added here are dropped, so none ever runs. In the toolkit, this event fires
        /// when the user clicks a toast or one of its buttons.
        /// </summary>
        public static event OnActivated OnActivated { add { } remove { } }
    }

    public class ToastContentBuilder
    {
        private readonly List<string> texts = new List<string>();
        private readonly ToastArguments arguments = new ToastArguments();

        public ToastContentBuilder AddText(string text)
        {
            texts.Add(text);
            return this;
        }

        public ToastContentBuilder AddArgument(string key, string value)
        {
            arguments.Set(key, value);
            return this;
        }

        /// <summary>
        /// Does nothing in this stub. The toolkit's Show displays the built toast as a Windows
        /// notification.
        /// </summary>
        public void Show()
        {
        }
    }

    public class ToastArguments
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        internal void Set(string key, string value) => values[key] = value;

        public bool TryGetValue(string key, out string value) => values.TryGetValue(key, out value);

        public static ToastArguments Parse(string toastArgumentsStr)
        {
            var result = new ToastArguments();
            if (string.IsNullOrWhiteSpace(toastArgumentsStr)) return result;
            foreach (string pair in toastArgumentsStr.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = Decode(eq < 0 ? pair : pair.Substring(0, eq));
                result.values[key] = eq < 0 ? null : Decode(pair.Substring(eq + 1));
            }
            return result;
        }

        private static string Decode(string s) => s.Replace("%3B", ";").Replace("%3D", "=").Replace("%25", "%");
    }
}
