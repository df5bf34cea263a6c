/*
 * Code-behind for a page with a login form and a registration form, each on its own pivot item,
 * which hands input to the shared LogRegViewModel through ViewModelLocator.Instance. Boolean
 * messages registered on the "SmsCode" and "RepeatSend" tokens show or hide the SMS-code panel and
 * restart a one-second countdown, and the countdown shows btnRepeat again when it runs out. The
 * app bar button and btnOK both submit, chosen by pivot.SelectedIndex. Back presses close one open
 * panel at a time before leaving the page. Focus and Enter-key handlers move the user between
 * empty fields and toggle the password boxes' opacity.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using VelvoLio.Utility;
using VelvoLio.ViewModel;
using GalaSoft.MvvmLight.Messaging;

namespace VelvoLio.View
{
    public partial class LogRegPage : PhoneApplicationPage
    {
        /// <summary>
        /// The one live countdown timer. Each message handler stops it and replaces it, so its Tick
        /// handler always reads the current instance.
        /// </summary>
        DispatcherTimer newTimer;

        public LogRegPage()
        {
            InitializeComponent();
            RegisterMessage();
        }

        private void RegisterMessage()
        {
            // True opens the SMS panel, names the number taken from txtRegMobile and starts a
            // countdown. False only hides the panel and leaves any running timer alone.
            Messenger.Default.Register<Boolean>(this, "SmsCode", b =>
            {
                if (b == true)
                {
                    SmsCode.Visibility = Visibility.Visible;
                    tbSmsCodePhone.Text = "激活短信已发送至" + txtRegMobile.Text;
                    // 发送验证吗倒计时标识；先停下前一个倒计时
                    if (newTimer != null)
                    {
                        newTimer.Stop();
                    }
                    // Without the Stop above, the old timer would keep ticking. Both timers would
                    // then lower runTime, so the count would fall two per second.
                    newTimer = new DispatcherTimer();
                    newTimer.Interval = TimeSpan.FromMilliseconds(1000);
                    newTimer.Tick += new EventHandler(newTimer_Tick);
                    newTimer.Start();
                }
                else
                {
                    SmsCode.Visibility = Visibility.Collapsed;
                }
            });

            // A false value on this token is ignored.
            Messenger.Default.Register<Boolean>(this, "RepeatSend", b =>
            {
                if (b == true)
                {
                    btnRepeat.Visibility = Visibility.Collapsed;
                    // 发送验证吗倒计时标识；先停下前一个倒计时
                    if (newTimer != null)
                    {
                        newTimer.Stop();
                    }
                    newTimer = new DispatcherTimer();
                    newTimer.Interval = TimeSpan.FromMilliseconds(1000);
                    newTimer.Tick += new EventHandler(newTimer_Tick);
                    newTimer.Start();
                }
            });
        }

        //验证码倒数计时
        void newTimer_Tick(object sender, EventArgs e)
        {
            // runTime counts down from its current text. Starting at "60", sixty ticks bring it to
            // "0", and the sixty-first tick stops the timer, shows btnRepeat and resets the text
            // to "60" for the next send.
            if (runTime.Text == "0")
            {
                newTimer.Stop();
                btnRepeat.Visibility = Visibility.Visible;
                runTime.Text = "60";
            }
            else
            {
                runTime.Text = (Convert.ToInt32(runTime.Text) - 1).ToString();
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Removes entries until the back stack is empty, so Back on this page has no earlier
            // page to return to.
            while (this.NavigationService.BackStack.Count() > 0)
            {
                if (this.NavigationService.CanGoBack)
                {
                    GlobalNavigationService.SafelyRemoveBackEntry();
                }
            }

            // 检测本地有BDUSS登录时跳转
            if (!String.IsNullOrEmpty(StorageSettings.UserCache.Value.BDUSS))
            {
                GlobalNavigationService.SafylyToMainPage();
                return;
            }

            txtLoginName.Text = StorageSettings.LoginName.Value;
            // 邦定默认帐号
            txtLoginPwd.Opacity = txtLoginPwd.Password.Length > 0 ? 1 : 0;
            txtRegPwd.Opacity = txtRegPwd.Password.Length > 0 ? 1 : 0;

        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Each press closes only the first visible panel, in the order captcha, SMS code,
            // progress, and cancels navigation. The page is left only when none of them is
            // showing.
            base.OnBackKeyPress(e);
            //验证码显示时，返回收起验证码
            if (VCode.Visibility == Visibility.Visible)
            {
                // The captcha and progress panels are closed through view-model properties, while
                // the SMS panel is collapsed on the control directly.
                ViewModelLocator.Instance.LogRegViewModel.VCodeVisible = Visibility.Collapsed;
                e.Cancel = true;
            }
            else if (SmsCode.Visibility == Visibility.Visible)
            {
                SmsCode.Visibility = Visibility.Collapsed;
                e.Cancel = true;
            }
            else if (progress.Visibility == Visibility.Visible)
            {
                ViewModelLocator.Instance.LogRegViewModel.Prompt = Visibility.Collapsed;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Submits again after the captcha is entered. Login passes the stylePicker index as the
        /// third argument, as the app bar path does.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.Instance.LogRegViewModel.VCodeVisible = Visibility.Collapsed;
            // Unlike the app bar path, registration here calls Register with a fixed "1" and the
            // captcha text, not RealRegister with the SMS code.
            if (pivot.SelectedIndex == 0)//切换到登录
            {
                tbPrompt.Text = "登录中";
                ViewModelLocator.Instance.LogRegViewModel.Login(txtLoginName.Text, txtLoginPwd.Password, this.stylePicker.SelectedIndex.ToString(), txtVCode.Text);
            }
            else if (pivot.SelectedIndex == 1)//切换到注册
            {
                tbPrompt.Text = "注册中";
                ViewModelLocator.Instance.LogRegViewModel.Register(txtRegName.Text, txtRegPwd.Password, "1", txtVCode.Text);
            }
            // Cleared after either submit, so the next captcha prompt starts empty.
            txtVCode.Text = "";
        }

        private void pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (pivot.SelectedIndex == 0)
            {
                // The `as` cast yields null if the first button is not an
                // ApplicationBarIconButton.
                ApplicationBarIconButton button = ApplicationBar.Buttons[0] as ApplicationBarIconButton;
                button.Text = "登录";
            }
            else if (pivot.SelectedIndex == 1)
            {
                ApplicationBarIconButton button = ApplicationBar.Buttons[0] as ApplicationBarIconButton;
                button.Text = "注册";
            }
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // Takes focus from the active text box, which closes the keyboard and runs the
            // LostFocus handlers that reset the margin and the password opacity.
            Focus();
            if (pivot.SelectedIndex == 0)//切换到登录
            {
                // The names are trimmed before the check, so a whitespace-only name is rejected.
                // Passwords are not trimmed, so a password of spaces passes.
                if (String.IsNullOrEmpty(this.txtLoginName.Text.Trim()))
                {
                    MessageBox.Show("用户名不能为空");
                    return;
                }
                if (String.IsNullOrEmpty(this.txtLoginPwd.Password))
                {
                    MessageBox.Show("密码不能为空");
                    return;
                }
                tbPrompt.Text = "登录中";
                // stylePicker.SelectedIndex goes as a string ("0" for account, "1" for phone
                // number) and tells the view model how to read the login name.
                ViewModelLocator.Instance.LogRegViewModel.Login(txtLoginName.Text, txtLoginPwd.Password, this.stylePicker.SelectedIndex.ToString(), txtVCode.Text);
            }
            else if (pivot.SelectedIndex == 1)//切换到注册
            {
                if (String.IsNullOrEmpty(this.txtRegName.Text.Trim()))
                {
                    MessageBox.Show("用户名不能为空");
                    return;
                }
                if (String.IsNullOrEmpty(this.txtRegPwd.Password))
                {
                    MessageBox.Show("密码不能为空");
                    return;
                }
                if (String.IsNullOrEmpty(this.txtRegMobile.Text.Trim()))
                {
                    MessageBox.Show("手机号不能为空");
                    return;
                }

                tbPrompt.Text = "注册中";
                // The SMS code is cleared after the call, so a failed attempt needs a new code to
                // be typed.
                ViewModelLocator.Instance.LogRegViewModel.RealRegister(txtRegName.Text, txtRegPwd.Password, txtSmsCode.Text, txtRegMobile.Text, "");
                txtSmsCode.Text = "";
            }
        }

        private void txtLoginName_GotFocus(object sender, RoutedEventArgs e)
        {
            // Shifts the whole layout up 80 pixels while the login name has focus. LostFocus puts
            // the margin back to zero.
            LayoutRoot.Margin = new Thickness(0, -80, 0, 0);
        }

        private void txtLoginName_LostFocus(object sender, RoutedEventArgs e)
        {
            LayoutRoot.Margin = new Thickness(0, 0, 0, 0);
        }

        // 通过用户名还是手机号码切换时改变显示标题
        private void stylePicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index 0 labels the field as an account name. Every other index, including -1 for
                // no selection, labels it as a phone number.
                if (stylePicker.SelectedIndex == 0)
                {
                    tbTitleShow.Text = "帐号";
                }
                else
                {
                    tbTitleShow.Text = "手机号";
                }
            }
            catch
            {

            }
        }

        // 重发验证码
        private void btnRepeat_Click(object sender, RoutedEventArgs e)
        {
            // Only requests a new code. The countdown restarts, and btnRepeat hides, only when a
            // true "RepeatSend" message arrives.
            ViewModelLocator.Instance.LogRegViewModel.GetSMSCode(txtRegMobile.Text);
        }

        private void txtLoginPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            txtLoginPwd.Opacity = 1;
        }

        private void txtLoginPwd_LostFocus(object sender, RoutedEventArgs e)
        {
            txtLoginPwd.Opacity = txtLoginPwd.Password.Length > 0 ? 1 : 0;
        }

        private void txtRegPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            txtRegPwd.Opacity = 1;
        }

        private void txtRegPwd_LostFocus(object sender, RoutedEventArgs e)
        {
            txtRegPwd.Opacity = txtRegPwd.Password.Length > 0 ? 1 : 0;
        }

        // 获取hint焦点，跳到输入框
        private void loginWater_GotFocus(object sender, RoutedEventArgs e)
        {
            // Passes focus from the hint element to the password box, which then becomes opaque
            // through txtLoginPwd_GotFocus.
            txtLoginPwd.Focus();
        }

        private void regWater_GotFocus(object sender, RoutedEventArgs e)
        {
            txtRegPwd.Focus();
        }

        // 登录框enter事件
        private void txtLoginName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves to the password box if it is empty; otherwise focusing the page closes
            // the keyboard.
            if (e.Key == Key.Enter)
            {
                if (String.IsNullOrEmpty(txtLoginPwd.Password))
                {
                    txtLoginPwd.Focus();
                }
                else
                {
                    // 收起键盘

                    this.Focus();
                }
            }
        }

        // 密码框enter事件
        private void txtLoginPwd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter goes back to the name box if it is empty; otherwise it closes the
                // keyboard.
                if (String.IsNullOrEmpty(txtLoginName.Text))
                {
                    txtLoginName.Focus();
                }
                else
                {
                    this.Focus();
                }
            }
        }


        private void txtRegName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // The three registration handlers each check the other two fields in a fixed order
                // and focus the first empty one. When all are filled, Enter closes the keyboard.
                if (String.IsNullOrEmpty(txtRegPwd.Password))
                {
                    txtRegPwd.Focus();
                }
                else if (String.IsNullOrEmpty(txtRegMobile.Text))
                {
                    txtRegMobile.Focus();
                }
                else
                {
                    // 收起键盘

                    this.Focus();
                }
            }
        }

        private void txtRegPwd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // From the password, the mobile number is checked before the name.
                if (String.IsNullOrEmpty(txtRegMobile.Text))
                {
                    txtRegMobile.Focus();
                }
                else if (String.IsNullOrEmpty(txtRegName.Text))
                {
                    txtRegName.Focus();
                }
                else
                {
                    // 收起键盘

                    this.Focus();
                }
            }
        }

        private void txtRegMobile_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // From the mobile number, the name is checked before the password.
                if (String.IsNullOrEmpty(txtRegName.Text))
                {
                    txtRegName.Focus();
                }
                else if (String.IsNullOrEmpty(txtRegPwd.Password))
                {
                    txtRegPwd.Focus();
                }
                else
                {
                    // 收起键盘
                    this.Focus();
                }
            }
        }



    }
}
