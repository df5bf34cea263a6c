/*
 * Code-behind whose only work is InitializeComponent, which builds the control from its markup.
 */
using System.Windows.Controls;

namespace VelvoLio.UC
{
    /// <summary>
    /// 表情选择器
    /// </summary>
    public partial class FaceControl : UserControl
    {
        public FaceControl()
        {
            InitializeComponent();
        }
    }
}
