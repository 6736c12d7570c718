using System.Windows.Controls;

namespace WPFModernVerticalMenu.Controls
{
    /// <summary>
    /// O rótulo que aparece junto aos botões do menu lateral fechado (PopupText).
    /// </summary>
    public partial class UserPopup : UserControl
    {
        public UserPopup()
        {
            InitializeComponent();
        }
    }
}
