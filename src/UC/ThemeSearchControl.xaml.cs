using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Messaging;
using VelvoLio.ViewModel;

namespace VelvoLio.UC
{
    public partial class ThemeSearchControl : UserControl
    {
        /// <summary>
        /// Raised only after a successful button search; the Enter key path never raises it.
        /// </summary>
        public event EventHandler OnSearchButtonClicked;
        public ThemeSearchControl()
        {
            InitializeComponent();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Trimming first means input made only of spaces is rejected like empty input.
            if (string.IsNullOrEmpty(txtName.Text.Trim()))
            {
                MessageBox.Show("请输入要搜索的贴吧名称", "提示", MessageBoxButton.OK);
                return;
            }

            // Both flags are reset before the title changes and navigation runs.
            Messenger.Default.Send(false, "NoTheme");
            Messenger.Default.Send(false, "NoSupport");
            Messenger.Default.Send(txtName.Text.Trim(), "ChangeThemeTitle");
            ViewModelLocator.Instance.FavoLikeViewModel.ToThemePageInThemeCommand.Execute(txtName.Text.Trim());
            // Cleared only after the trimmed name has been sent and executed.
            txtName.Text = "";
            if (OnSearchButtonClicked != null)
                OnSearchButtonClicked(sender, e);
        }

        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (string.IsNullOrEmpty(txtName.Text.Trim()))
                {
                    MessageBox.Show("请输入要搜索的贴吧名称", "提示", MessageBoxButton.OK);
                    return;
                }
                Messenger.Default.Send(false, "NoTheme");
                Messenger.Default.Send(false, "NoSupport");
                Messenger.Default.Send(txtName.Text.Trim(), "ChangeThemeTitle");
                ViewModelLocator.Instance.FavoLikeViewModel.ToThemePageInThemeCommand.Execute(txtName.Text.Trim());
                txtName.Text = "";
                // Focus moves off the text box once the search is done.
                this.btnSearch.Focus();
            }
        }
    }
}
