// Stand-in for MouseKeyboardActivityMonitor (keyboard hooks, not served here): no hook is
// installed, so KeyUp never fires. Only what 004_ObteTo uses: MouseKeyEventProvider (Enabled,
// HookType, KeyUp, and Dispose from Component) and HookType.
using System.Windows.Forms;

namespace MouseKeyboardActivityMonitor.Controls
{
    public enum HookType
    {
        Application,
        Global
    }

    public class MouseKeyEventProvider : System.ComponentModel.Component
    {
        public bool Enabled { get; set; }

        public HookType HookType { get; set; }

        public event KeyEventHandler KeyUp { add { } remove { } }
    }
}
