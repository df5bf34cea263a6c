using System.Windows;
using System.Windows.Controls;

namespace VelvoLio.UC
{
    /// <summary>
    /// 吧页面跳转栏
    /// </summary>
    public partial class ForumJumpControl : UserControl
    {
        /// <summary>
        /// Loads the forum jump bar from XAML; no other setup here.
        /// </summary>
        public ForumJumpControl()
        {
            InitializeComponent();
        }
    }
}
