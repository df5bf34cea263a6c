/*
 * Starts a forum lookup from typed text, either by the button or by the Enter key. Both paths
 * reject blank or whitespace-only input with a message box. They then send false under the
 * "NoTheme" and "NoSupport" tokens, run the view model's ToThemePageCommand with the trimmed name,
 * and clear the box. The Enter path also moves focus to the control itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VelvoLio.ViewModel;
using GalaSoft.MvvmLight.Messaging;

namespace VelvoLio.UC
{
    /// <summary>
    /// 存在于已关注/所有贴吧列表的搜索控件
    /// </summary>
    /// <remarks>贴吧的搜索会跳到对应主题，贴吧内部搜索会跳到搜索列表</remarks>
    public partial class SearchControl : UserControl
    {
        public SearchControl()
        {
            InitializeComponent();
        }
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtName.Text.Trim()))
            {
                MessageBox.Show("请输入要搜索的贴吧名称", "提示", MessageBoxButton.OK);
                return;
            }
            // Both messages go out before the command runs, so listeners reset those flags before
            // the new page is requested.
            Messenger.Default.Send<bool>(false, "NoTheme");
            Messenger.Default.Send<bool>(false, "NoSupport");
            ViewModelLocator.Instance.FavoLikeViewModel.ToThemePageCommand.Execute(txtName.Text.Trim());
            txtName.Text = "";
        }

        /// <summary>
        /// 输入结束即执行搜索操作
        /// </summary>
        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (string.IsNullOrEmpty(txtName.Text.Trim()))
                {
                    MessageBox.Show("请输入要搜索的贴吧名称", "提示", MessageBoxButton.OK);
                    return;
                }
                Messenger.Default.Send<bool>(false, "NoTheme");
                Messenger.Default.Send<bool>(false, "NoSupport");
                ViewModelLocator.Instance.FavoLikeViewModel.ToThemePageCommand.Execute(txtName.Text.Trim());
               txtName.Text = "";
               // Focus moves off the text box onto the control once the search has started.
               this.Focus();
            }
        }
    }
}
