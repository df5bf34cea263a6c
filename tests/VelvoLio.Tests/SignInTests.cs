/*
 * Covers logging in by name or phone number, captcha and SMS-code registration, sending an SMS
 * code, request errors, switching account and an expired session. Each test checks what ends up in
 * StorageSettings, in the fake server's State and in the page Phone records. Most tests drive the
 * LogReg view model directly and wait for a page change, a message, or a value sent under a key
 * watched with Listen. Several show that after one failed log-in or registration the next attempt
 * needs a captcha. That captcha is answered with the code the server stored in State.Captchas
 * under the current VCodeMD5.
 */
using System.Linq;
using System.Windows;
using VelvoLio.Constans;
using VelvoLio.Utility;
using VelvoLio.ViewModel;
using Xunit;

namespace VelvoLio.Tests
{
    public class SignInTests
    {
        [Fact]
        public void LogInWithAccountNameStoresTheUser()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                var user = StorageSettings.UserCache.Value;
                Assert.Equal("1001", user.UID);
                Assert.Equal("velvo", user.UserName);
                // TBS is expected to be the value on the server's user record, and BDUSS is a
                // session key the server maps back to user 1001.
                Assert.Equal(phone.State.UserById("1001").Tbs, user.TBS);
                Assert.Equal("1001", phone.State.Sessions[user.BDUSS]);
                // LoginName keeps what was typed: the account name here, the phone number in the
                // next test.
                Assert.Equal("velvo", StorageSettings.LoginName.Value);
            }
        }

        [Fact]
        public void LogInWithPhoneNumber()
        {
            using (var phone = new Phone())
            {
                // The third argument is "1" for this phone-number log-in while the name log-ins
                // below pass "0"; the fourth is the captcha answer, empty while none has been
                // shown.
                phone.LogReg.Login("13800000002", "abc123", "1", "");
                Phone.Until(() => phone.Page == "/View/MainPage.xaml", "main page");
                Assert.Equal("lio", StorageSettings.UserCache.Value.UserName);
                Assert.Equal("13800000002", StorageSettings.LoginName.Value);
            }
        }

        [Fact]
        public void WrongPasswordShowsTheMessageThenTheNextLogInNeedsACaptcha()
        {
            using (var phone = new Phone())
            {
                phone.LogReg.Login("velvo", "wrong", "0", "");
                Phone.Until(() => phone.Messages.Contains("用户名或密码错误"), "message");
                Assert.Equal("/View/LogRegPage.xaml", phone.Page);

                // After the failure, the correct password is not enough: instead of logging in,
                // the captcha becomes visible and the page stays put.
                phone.LogReg.Login("velvo", "123456", "0", "");
                Phone.Until(() => phone.LogReg.VCodeVisible == Visibility.Visible, "captcha");
                // The captcha image URL ends with vcode_md5 set to VCodeMD5, the key the answer is
                // checked against.
                Assert.EndsWith("vcode_md5=" + phone.LogReg.VCodeMD5, phone.LogReg.VCodeUrl);

                string first = phone.LogReg.VCodeMD5;
                // A wrong answer is refused and a new captcha is issued; the test waits for
                // VCodeMD5 to change before reading the next answer.
                phone.LogReg.Login("velvo", "123456", "0", "nope");
                Phone.Until(() => phone.LogReg.VCodeMD5 != first, "a new captcha");
                Assert.Equal("/View/LogRegPage.xaml", phone.Page);

                // The answer is looked up by the current VCodeMD5, the one issued after the wrong
                // attempt.
                phone.LogReg.Login("velvo", "123456", "0", phone.State.Captchas[phone.LogReg.VCodeMD5]);
                Phone.Until(() => phone.Page == "/View/MainPage.xaml", "main page");
            }
        }

        [Fact]
        public void RegisterWithAnSmsCode()
        {
            using (var phone = new Phone())
            {
                var smsCode = phone.Listen("SmsCode");
                // An empty SMS code makes RealRegister ask the server to send one for the number;
                // success sends true under SmsCode.
                phone.LogReg.RealRegister("newbie", "pass1", "", "13900000009", "");
                Phone.Until(() => smsCode() == true, "SmsCode");

                // The second call passes the code the server stored for that number and completes
                // the registration.
                phone.LogReg.RealRegister("newbie", "pass1", phone.State.SmsCodes["13900000009"], "13900000009", "");
                Phone.Until(() => phone.Page == "/View/MainPage.xaml", "main page");
                var user = phone.State.UserByName("newbie");
                Assert.Equal("13900000009", user.Phone);
                Assert.Equal(user.Id, StorageSettings.UserCache.Value.UID);
                Assert.Equal(user.Tbs, StorageSettings.UserCache.Value.TBS);
                // SmsCode has gone back to false after the successful registration, so the getter
                // reflects the latest value sent.
                Assert.False(smsCode());
            }
        }

        [Fact]
        public void AWrongSmsCodeIsRefusedAndTheNextRegistrationNeedsACaptcha()
        {
            using (var phone = new Phone())
            {
                var smsCode = phone.Listen("SmsCode");
                phone.LogReg.RealRegister("newbie", "pass1", "", "13900000009", "");
                Phone.Until(() => smsCode() == true, "sms");
                // 000000 doesn't match the stored code, so the registration is refused and no user
                // named newbie is created.
                phone.LogReg.RealRegister("newbie", "pass1", "000000", "13900000009", "");
                Phone.Until(() => phone.Messages.Contains("短信验证码错误"), "wrong code");
                Assert.Null(phone.State.UserByName("newbie"));

                // After that failure, even a fresh request for a code is asked for a captcha, as
                // on the log-in path.
                phone.LogReg.RealRegister("newbie", "pass1", "", "13900000009", "");
                Phone.Until(() => phone.LogReg.VCodeVisible == Visibility.Visible, "captcha");
            }
        }

        [Fact]
        public void AFailedCodeOrForumListRequestShowsAnError()
        {
            using (var phone = new Phone())
            {
                // Phone.Fail makes the named request fail; the SMS-code request and the favourite
                // forum list both report the same network error message.
                Phone.Fail(RequestURL.GetSMSCode, 1);
                phone.LogReg.GetSMSCode("13900000009");
                Phone.Until(() => phone.Messages.Contains("网络错误，请检查错误"), "the code's error");

                Phone.Fail(RequestURL.FavoLikeBar, 1);
                phone.LogReg.LikeBar();
                // The count reaches 2 because the message from the first failure is still in
                // Messages.
                Phone.Until(() => phone.Messages.Count(m => m == "网络错误，请检查错误") == 2, "the list's error");
            }
        }

        [Fact]
        public void ResendTheSmsCode()
        {
            using (var phone = new Phone())
            {
                var repeatSend = phone.Listen("RepeatSend");
                // GetSMSCode alone sends a code, as a resend does; success sends RepeatSend, shows
                // a toast and leaves a code for the number on the server.
                phone.LogReg.GetSMSCode("13900000009");
                Phone.Until(() => repeatSend() == true, "RepeatSend");
                Assert.Contains("发送成功", phone.Toasts);
                Assert.True(phone.State.SmsCodes.ContainsKey("13900000009"));
            }
        }

        [Fact]
        public void RegisterWithACaptchaAfterAFailedRegistration()
        {
            using (var phone = new Phone())
            {
                // A taken name is refused with a message; the next attempt with a free name must
                // pass a captcha before it succeeds.
                phone.LogReg.Register("velvo", "pass1", "1", "");
                Phone.Until(() => phone.Messages.Contains("用户名已存在"), "taken name");

                phone.LogReg.Register("newbie", "pass1", "1", "");
                Phone.Until(() => phone.LogReg.VCodeVisible == Visibility.Visible, "captcha");

                phone.LogReg.Register("newbie", "pass1", "1", phone.State.Captchas[phone.LogReg.VCodeMD5]);
                Phone.Until(() => phone.Page == "/View/MainPage.xaml", "main page");
                Assert.Equal(phone.State.UserByName("newbie").Id, StorageSettings.UserCache.Value.UID);
            }
        }

        [Fact]
        public void SwitchAccountEmptiesTheCredentialsAndOpensLogRegPage()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                var favo = phone.Favo;
                var personal = phone.Personal;

                // MainPage.ChangeUser_Click, answered OK
                if (MessageBox.Show("切换账户将注销此次登录，是否切换?", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // The cached user object is kept but its credentials are blanked; both view
                    // models are discarded so the next user gets new instances, which the NotSame
                    // asserts check.
                    StorageSettings.UserCache.Value.BDUSS = "";
                    StorageSettings.UserCache.Value.UID = "";
                    StorageSettings.UserCache.Value.TBS = "";
                    ViewModelLocator.ClearFavoLikeViewModel();
                    ViewModelLocator.ClearPersonalDataViewModel();
                    GlobalNavigationService.SafylyToLogRegPage();
                }

                Assert.Equal("/View/LogRegPage.xaml", phone.Page);
                Assert.Equal("", StorageSettings.UserCache.Value.BDUSS);
                Assert.NotSame(favo, phone.Favo);
                Assert.NotSame(personal, phone.Personal);
            }
        }

        [Fact]
        public void AnUnknownBdussEndsTheSession()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                // With the server's sessions cleared the stored BDUSS is unknown; the next request
                // comes back as not logged in, and the app blanks BDUSS and goes to LogRegPage.
                phone.State.Sessions.Clear();
                phone.Favo.GetFavoLikeBar("1");
                Phone.Until(() => phone.Page == "/View/LogRegPage.xaml", "log-in page");
                Assert.Contains("用户未登录或登录已过期", phone.Messages);
                Assert.Equal("", StorageSettings.UserCache.Value.BDUSS);
            }
        }
    }
}
