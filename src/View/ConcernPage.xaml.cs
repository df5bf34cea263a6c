/*
 * Shows one page at a time of the concern list held by PersonalDataViewModel and moves between
 * pages with that view model's concern-page commands. Handlers registered in the constructor react
 * to three messages: one scrolls the list to the top, one turns the previous and next application
 * bar buttons on or off, and one shows the empty-list notice. Two jump dialogs, an InputPrompt and
 * a CustomMessageBox, check the typed number against CurrentPage.TotalPage before running the jump
 * command.
 */
using VelvoLio.Utility;
using VelvoLio.ViewModel;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using GalaSoft.MvvmLight.Messaging;
using VelvoLio.Model.SubModel;

namespace VelvoLio.View
{
    public partial class ConcernPage : PhoneApplicationPage
    {
        /// <summary>
        /// The first two application bar buttons; the page-state handler treats them as previous
        /// and next.
        /// </summary>
        private ApplicationBarIconButton appbar1;
        private ApplicationBarIconButton appbar2;

        public ConcernPage()
        {
            InitializeComponent();
            RegisterMessage();
            // The buttons are read after InitializeComponent, since the application bar comes from
            // the XAML.
            appbar1 = base.ApplicationBar.Buttons[0] as ApplicationBarIconButton;
            appbar2 = base.ApplicationBar.Buttons[1] as ApplicationBarIconButton;
        }
        #region 页面切换
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            //系统点击磁贴启动App
            if (App.IsTombstone)
            {
                GlobalNavigationService.SafylyToMainPage();
                App.IsTombstone = false;
            }
        }
        #endregion
        private void RegisterMessage()
        {
            #region 回顶部列表
            Messenger.Default.Register<bool>(this, "ConcernTop", (b) =>
            {
                if (b)
                {
                    // Selecting index 0 brings the first item into view.
                    list.SelectedIndex = 0;
                }
            }
                );
            #endregion
            #region 页码状态
            Messenger.Default.Register<PageModel>(this, "ConcernPage", (page) =>
            {
                if (appbar1 != null)
                {
                    // Only the string "0" disables a button. Any other value, null included,
                    // enables it, so HasPrev "0" with HasMore "1" gives previous off and next on.
                    if (page.HasPrev == "0")
                    {
                        appbar1.IsEnabled = false;
                    }
                    else
                    {
                        appbar1.IsEnabled = true;
                    }
                }
                if (appbar2 != null)
                {
                    if (page.HasMore == "0")
                    {
                        appbar2.IsEnabled = false;
                    }
                    else
                    {
                        appbar2.IsEnabled = true;
                    }
                }
            });
            #endregion
            #region 无关注
            // The notice is shown whatever the bool carries, and no handler here hides it again.
            Messenger.Default.Register<bool>(this, "NoConcern", (page) =>
            {
                NoConcern.Opacity = 1.0;
            });
            #endregion
        }
        #region 跳页按钮
        private void btnJump_Click(object sender, RoutedEventArgs e)
        {
            InputPrompt input = new InputPrompt
            {
                Title = "跳页",
                Message = "请输入您想跳转的页数"  
            };
            input.Completed += new EventHandler<PopUpEventArgs<string, PopUpResult>>(PopUpPromptStringCompleted);
            // The Number input scope brings up the numeric keypad for the prompt.
            input.InputScope = new InputScope() { Names = { new InputScopeName() { NameValue = InputScopeNameValue.Number } } };
            input.KeyDown += new KeyEventHandler(input_KeyDown);
            input.Show();
        }
        void input_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys reported as Key.Unknown are marked handled, so they don't reach the prompt's
            // text.
            if (e.Key == Key.Unknown)
            {
                e.Handled = true;
            }

        }
        private void PopUpPromptStringCompleted(object sender, PopUpEventArgs<string, PopUpResult> e)
        {
            if (e.PopUpResult == PopUpResult.Ok)
            {
                // Pressing OK with nothing typed does nothing.
                if (string.IsNullOrEmpty(e.Result))
                    return;
                // Rejects text that is not a whole number, pages below 1 and pages beyond the
                // total.
                int page;
                if (!int.TryParse(e.Result, out page) || page > Convert.ToInt32(ViewModelLocator.Instance.PersonalDataViewModel.CurrentPage.TotalPage) || page <= 0)
                {
                    MessageBox.Show("请输入正确的页码", "提示", MessageBoxButton.OK);
                    return;
                }
                // The parsed number is passed back as text, so input such as "05" reaches the
                // command as "5". With 12 total pages, "13" and "0" are rejected and "5" jumps.
                ViewModelLocator.Instance.PersonalDataViewModel.ToConcernPageJumpCommand.Execute(page.ToString());
            }
        }
        #endregion
        #region 页码按钮
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // The page buttons only run view-model commands; the page-state message then updates
            // the application bar buttons.
            ViewModelLocator.Instance.PersonalDataViewModel.ToConcernPageNextCommand.Execute(null);
        }
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.Instance.PersonalDataViewModel.ToConcernPagePrevCommand.Execute(null);
        }
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.Instance.PersonalDataViewModel.ToConcernPageLastCommand.Execute(null);
        }
        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.Instance.PersonalDataViewModel.ToConcernPageHomeCommand.Execute(null);
        }
        /// <summary>
        /// The application bar previous and next buttons run the same commands as the on-page
        /// buttons.
        /// </summary>
        private void AppbarPrevious_OnClick(object sender, EventArgs e)
        {
            ViewModelLocator.Instance.PersonalDataViewModel.ToConcernPagePrevCommand.Execute(null);
        }

        private void AppbarNext_OnClick(object sender, EventArgs e)
        {
            ViewModelLocator.Instance.PersonalDataViewModel.ToConcernPageNextCommand.Execute(null);
        }

        private void AppbarJump_OnClick(object sender, EventArgs e)
        {
            // The dialog's content is a plain numeric TextBox, read when the dialog is dismissed.
            TextBox TboxJump = new TextBox();
            TboxJump.InputScope = new InputScope() { Names = { new InputScopeName() { NameValue = InputScopeNameValue.Number } } };
            TboxJump.KeyDown += TboxJump_KeyDown;
            CustomMessageBox FloorCommnetBox = new CustomMessageBox()
            {
                Caption = Environment.NewLine + "跳页",
                Message = "请输入您想跳转的页码，共" + ViewModelLocator.Instance.PersonalDataViewModel.CurrentPage.TotalPage + "页",
                Margin = new Thickness(0, -32, 0, 0),
                Content = TboxJump,
                LeftButtonContent = "确定",
                RightButtonContent = "取消",
            };

            FloorCommnetBox.Dismissed += (s1, e1) =>
            {
                // Only the left button, "确定", acts. The right button and dismissal without a
                // choice do nothing.
                switch (e1.Result)
                {
                    case CustomMessageBoxResult.None:
                        break;
                    case CustomMessageBoxResult.RightButton:
                        break;
                    case CustomMessageBoxResult.LeftButton:
                        // An empty box leaves the current page unchanged.
                        if (string.IsNullOrEmpty(TboxJump.Text))
                            return;
                        // Only a whole page number from 1 to the total is taken.
                        int page;
                        if (!int.TryParse(TboxJump.Text, out page) || page > Convert.ToDouble(ViewModelLocator.Instance.PersonalDataViewModel.CurrentPage.TotalPage) || page <= 0)
                        {
                            MessageBox.Show("请输入正确的页码", "提示", MessageBoxButton.OK);
                            return;
                        }
                        ViewModelLocator.Instance.PersonalDataViewModel.ToConcernPageJumpCommand.Execute(page.ToString());
                        break;
                    default:
                        break;
                }
            };
            FloorCommnetBox.Show();
        }
        void TboxJump_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Unknown)
                e.Handled = true;
        }
        #endregion
    }
}
