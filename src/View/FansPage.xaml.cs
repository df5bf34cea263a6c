/*
 * Shows a paged list of a user's fans and drives paging from the application bar. Messenger
 * messages keyed "FansTop", "FansPage" and "NoFans" scroll the list to the top, enable or disable
 * the previous and next buttons from the current page's flags, and reveal a no-fans notice. The
 * previous, next and jump actions all run PersonalDataViewModel commands. The jump dialog accepts
 * only whole page numbers from 1 to CurrentPage.TotalPage. After a tombstone resume the page sends
 * the user to the main page instead of showing stale content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using VelvoLio.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using VelvoLio.Model.SubModel;
using Coding4Fun.Phone.Controls;
using VelvoLio.Utility;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace VelvoLio.View
{
    public partial class FansPage : PhoneApplicationPage
    {
        /// <summary>
        /// Set in the constructor from the first two application bar buttons. The "as" casts yield
        /// null if a button is not an ApplicationBarIconButton, and the "FansPage" handler checks
        /// for that before touching either one.
        /// </summary>
        private ApplicationBarIconButton appbar1, appbar2;
        public FansPage()
        {
            InitializeComponent();
            RegisterMessage();
            appbar1 = ApplicationBar.Buttons[0] as ApplicationBarIconButton;
            appbar2 = ApplicationBar.Buttons[1] as ApplicationBarIconButton;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Resetting the flag means only the first navigation after a resume is redirected;
            // later visits show the page normally.
            if (App.IsTombstone)
            {
                GlobalNavigationService.SafylyToMainPage();
                App.IsTombstone = false;
            }
        }

        private void RegisterMessage()
        {
            // Each registration is keyed to this page instance and a token string, so only
            // messages sent with the same token reach these handlers. A false payload leaves the
            // selection unchanged.
            Messenger.Default.Register<bool>(this, "FansTop", b =>
            {
                if (b)
                {
                    list.SelectedIndex = 0;
                }
            });

            // HasPrev and HasMore are strings, and only the exact value "0" disables a button; any
            // other value, including null, enables it. For example, HasPrev "0" with HasMore "3"
            // greys out the first button and enables the second.
            Messenger.Default.Register<PageModel>(this, "FansPage", page =>
            {
                if (appbar1 != null)
                {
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

            // The bool payload is ignored, so any "NoFans" message shows the notice. Nothing on
            // this page makes it transparent again.
            Messenger.Default.Register<bool>(this, "NoFans", b =>
            {
                NoFans.Opacity = 1;
            });
        }

        /// <summary>
        /// Key presses the platform reports as Key.Unknown are marked handled so the text box does
        /// not process them.
        /// </summary>
        private void input_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Unknown))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Acts only when the prompt closes with OK and non-empty text; any other close does
        /// nothing.
        /// </summary>
        private void PopUpPromptStringCompleted(object sender, PopUpEventArgs<string, PopUpResult> e)
        {
            if (e.PopUpResult == PopUpResult.Ok)
            {
                if (String.IsNullOrEmpty(e.Result))
                {
                    return;
                }
                else
                {
                    // Text that is not a whole number, and pages below 1 or beyond the total,
                    // are rejected. Convert.ToInt32 throws when TotalPage is not a number.
                    int page;
                    if (!int.TryParse(e.Result, out page) || page > Convert.ToInt32(ViewModelLocator.Instance.PersonalDataViewModel.CurrentPage.TotalPage) || page <= 0)
                    {
                        MessageBox.Show("请输入正确的页码", "提示", MessageBoxButton.OK);
                    }
                    else
                    {
                        // The jump command takes the page number as a string, so the parsed number
                        // is turned back into text.
                        ViewModelLocator.Instance.PersonalDataViewModel.ToFansPageJumpCommand.Execute(page.ToString());
                    }
                }
            }
        }

        private void AppbarPrevious_OnClick(object sender, EventArgs e)
        {
            ViewModelLocator.Instance.PersonalDataViewModel.ToFansPagePrevCommand.Execute(null);
        }

        private void AppbarNext_OnClick(object sender, EventArgs e)
        {
            ViewModelLocator.Instance.PersonalDataViewModel.ToFansPageNextCommand.Execute(null);
        }

        /// <summary>
        /// Builds a number-keyboard text box inside a CustomMessageBox whose message shows the
        /// total page count. The left button confirms the jump and the right one cancels.
        /// </summary>
        private void AppbarJump_OnClick(object sender, EventArgs e)
        {
            TextBox TboxJump = new TextBox()
            {
                InputScope = new InputScope
                {
                    Names = { new InputScopeName() { NameValue = InputScopeNameValue.Number } }
                }
            };
            // Uses the same Key.Unknown filter as input_KeyDown.
            TboxJump.KeyDown += new KeyEventHandler(TboxJump_KeyDown);

            CustomMessageBox msg = new CustomMessageBox()
            {
                Caption = Environment.NewLine + "跳页",
                Message = @"请输入您想跳转的页码，共" + ViewModelLocator.Instance.PersonalDataViewModel.CurrentPage.TotalPage + "页",
                Margin = new System.Windows.Thickness(0, -32, 0, 0),
                Content = TboxJump,
                LeftButtonContent = "确定",
                RightButtonContent = "取消"
            };
            // Dismissed fires however the box closes, but only the left button triggers validation
            // and the jump.
            msg.Dismissed += (s1, e1) =>
            {
                switch (e1.Result)
                {
                    case CustomMessageBoxResult.LeftButton:
                        if (String.IsNullOrEmpty(TboxJump.Text))
                        {
                            return;
                        }
                        else
                        {
                            // Only a whole page number from 1 to the total is taken. With
                            // TotalPage "12", "13" is rejected and "12" jumps.
                            int page;
                            if (!int.TryParse(TboxJump.Text, out page) || page > Convert.ToDouble(ViewModelLocator.Instance.PersonalDataViewModel.CurrentPage.TotalPage) || page <= 0)
                            {
                                MessageBox.Show("请输入正确的页码", "提示", MessageBoxButton.OK);
                            }
                            else
                            {
                                ViewModelLocator.Instance.PersonalDataViewModel.ToFansPageJumpCommand.Execute(page.ToString());
                            }
                        }
                        break;
                    default:
                        break;
                }
            };
            // Show returns at once; the jump runs later in the Dismissed handler.
            msg.Show();
        }

        private void TboxJump_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Unknown))
            {
                e.Handled = true;
            }
        }
    }
}
