using System.Windows;
using System.Windows.Controls;
using VelvoLio.ViewModel;

namespace VelvoLio.UC
{
    /// <summary>
    /// 贴吧跳转栏
    /// </summary>
    public partial class ThemeJumpControl : UserControl
    {
        /// <summary>
        /// Loads the jump bar from XAML; no other setup happens here.
        /// </summary>
        public ThemeJumpControl()
        {
            InitializeComponent();
        }
    }
}
