/*
 * Code-behind that only calls InitializeComponent; the layout comes entirely from the control's
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelvoLio.UC
{
    /// <summary>
    /// 单行水平描述控件
    /// </summary>
    public partial class SingleDetail : UserControl
    {
        public SingleDetail()
        {
            InitializeComponent();
        }
    }
}
