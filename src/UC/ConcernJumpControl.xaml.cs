using System.Windows;
using System.Windows.Controls;

namespace VelvoLio.UC
{
    /// <summary>
    /// 关注页面跳转栏
    /// </summary>
    public partial class ConcernJumpControl : UserControl
    {
        /// <summary>
        /// Loads the jump bar layout from XAML; no other setup here.
        /// </summary>
        public ConcernJumpControl()
        {
            InitializeComponent();
        }
    }
}
