using System.Windows;
using System.Windows.Controls;

namespace VelvoLio.UC
{
    public partial class TitleControl : UserControl
    {
        /// <summary>
        /// Loads the title layout from XAML; no other setup is done.
        /// </summary>
        public TitleControl()
        {
            InitializeComponent();
        }
    }
}
