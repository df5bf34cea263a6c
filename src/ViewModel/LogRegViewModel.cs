/*
 * Runs sign-in, two sign-up flows, an SMS code request and a followed-forum fetch against a remote
 * service, and holds the state a bound view shows. Each request checks connectivity, builds a list
 * of key=value strings led by the fixed Parameters fields, turns it into a body with
 * SignHelper.GetParaWithSign, posts it as UTF-8 and deserializes the JSON reply into a model whose
 * ErrorCode picks the outcome. A "0" code on sign-in or sign-up stores the returned tokens and
 * user data in StorageSettings.UserCache and navigates to the main page. A verification-code code
 * shows the picture and keeps its MD5, which every later request sends back. RealRegister,
 * Register and Login share the tryTimes retry counter, and RealRegister and Login also share the
 * IsBusy flag.
 */
using VelvoLio.Constans;
using VelvoLio.Model;
using VelvoLio.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace VelvoLio.ViewModel
{
    public class LogRegViewModel : ViewModelBase
    {
        /// <summary>
        /// Counts retries after exceptions, shared by RealRegister, Register and Login. From 0,
        /// failures at 0 through 5 each retry and a failure at 6 gives up, so 7 attempts run. The
        /// give-up path sets it to 1, so the next run gets 6 attempts unless a successful Login has
        /// set it back to 0.
        /// </summary>
        private int tryTimes; // 限制网络尝试请求次数

        /// <summary>
        /// Visibility of the in-progress indicator: set Visible once the network check passes, and
        /// Collapsed after a reply is parsed or when retries run out.
        /// </summary>
        private Visibility prompt = Visibility.Collapsed;
   
        /// <summary>
        /// Set while RealRegister or Login is running, so a second call to either returns at once;
        /// Register neither reads nor sets it.
        /// </summary>
        private bool IsBusy;

        private string vCodeUrl;
        /// <summary>
        /// Picture address for the verification code, taken from Anti.VCodePicUrl when the reply
        /// asks for a code.
        /// </summary>
        public string VCodeUrl
        {
            get { return vCodeUrl; }
            set
            {
                vCodeUrl = value;
                RaisePropertyChanged("VCodeUrl");
            }
        }

        private string vCodeMD5;
        /// <summary>
        /// Starts null, so "vcode_md5=" + null sends an empty value until a reply asking for a code
        /// fills it. After that it stays set and goes out with every later request.
        /// </summary>
        public string VCodeMD5
        {
            get { return vCodeMD5; }
            set
            {
                vCodeMD5 = value;
                RaisePropertyChanged("VCodeMD5");
            }
        }       

        private string userName;
        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                RaisePropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Stays Collapsed until a reply asks for a verification code; Login hides it again on a
        /// wrong user name or password.
        /// </summary>
        private Visibility vCodeVisible = Visibility.Collapsed;

        public Visibility Prompt
        {
            get { return prompt; }
            set
            {
                prompt = value;
                RaisePropertyChanged("Prompt");
            }
        }
        public Visibility VCodeVisible
        {
            get { return vCodeVisible; }
            set
            {
                vCodeVisible = value;
                RaisePropertyChanged("VCodeVisible");
            }
        }
        /// <summary>
        /// Registers with a phone number and SMS code. A "0" reply without BDUSS sends true on the
        /// "SmsCode" token and stores nothing; one with BDUSS sends false, stores the user and
        /// opens the main page.
        /// </summary>
        public async void RealRegister(string userName, string password, string smsCode, string phoneNum, string vCode)
        {
            if (IsBusy)
            {
                return;
            }
            else
                IsBusy = true;
            // Offline: clear the busy flag set just above, so the next tap can run, and hide the
            // indicator.
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                IsBusy = false;
                Prompt = Visibility.Collapsed;
                return;
            }
            else
            {
                // 显示正在登录
                Prompt = Visibility.Visible;
            }
            try
            {
                List<string> parasPairs = new List<string>();
                parasPairs.Add(Parameters.ClientID);
                parasPairs.Add(Parameters.ClientType);
                parasPairs.Add(Parameters.ClientVersion);
                parasPairs.Add(Parameters.IMEI);
                parasPairs.Add(Parameters.NetType);
                // The password goes out as Base64 of its UTF-8 bytes; for example "abc" becomes
                // "YWJj".
                parasPairs.Add("passwd=" + Convert.ToBase64String(password.ToByteArrayByUTF8Format()));
                parasPairs.Add("phonenum=" + phoneNum);
                parasPairs.Add("smscode=" + smsCode);
                parasPairs.Add("un=" + userName);
                parasPairs.Add("vcode=" + vCode);
                parasPairs.Add("vcode_md5=" + VCodeMD5);
                string postStr = SignHelper.GetParaWithSign(parasPairs);
                // The thread is free during the await, and the IsBusy flag is what keeps a second
                // tap from starting another request meanwhile.
                Stream responseStream = await WebHelper.GetStreamByPost(RequestURL.Register, postStr.ToByteArrayByUTF8Format());
                RegisterModel registerModel = DataContractJSONSerializationHelper.Deserialize(responseStream, typeof(RegisterModel)) as RegisterModel;

                // 隐藏正在进行提示
                Prompt = Visibility.Collapsed;
                // Cleared only after parsing succeeds; if the post or the parse throws, the catch
                // block clears it instead.
                IsBusy = false;

                if (registerModel.ErrorCode == "0")//登录成功
                {
                    if (registerModel.User.BDUSS == null)
                    {
                        // Recipients registered with the "SmsCode" token get true here and false
                        // on the branch below.
                        Messenger.Default.Send<bool>(true, "SmsCode");
                    }
                    else
                    {
                        Messenger.Default.Send<bool>(false, "SmsCode");
                        // Each of these values is read from the reply, so a missing Anti or User
                        // object throws and sends control to the retry in the catch block.
                        StorageSettings.UserCache.Value.TBS = registerModel.Anti.Tbs;
                        StorageSettings.UserCache.Value.BDUSS = registerModel.User.BDUSS;
                        StorageSettings.UserCache.Value.UID = registerModel.User.Id;
                        StorageSettings.UserCache.Value.UserName = registerModel.User.Name;
                        this.UserName = registerModel.User.Name;
                        GlobalNavigationService.SafylyToMainPage();
                    }
                }
                else if (registerModel.ErrorCode == CapiErrno.NEED_VCODE) //需要验证码
                {
                    VCodeVisible = Visibility.Visible;
                    VCodeUrl = registerModel.Anti.VCodePicUrl;
                    VCodeMD5 = registerModel.Anti.VCodeMd5;
                }
                else if (registerModel.ErrorCode == CapiErrno.USERNAME_HAS_REGED)
                {
                    MessageBox.Show(registerModel.ErrorMsg);
                }
                else if (registerModel.ErrorCode == "36")
                {
                    MessageBox.Show(registerModel.ErrorMsg);
                }
                else if (registerModel.ErrorCode == "28")
                {
                    MessageBox.Show(registerModel.ErrorMsg);
                }
                else if (registerModel.ErrorCode == "27")
                {
                    MessageBox.Show(registerModel.ErrorMsg);
                }
                else if (registerModel.ErrorCode == "26")
                {
                    MessageBox.Show(registerModel.ErrorMsg);
                }
                else if (!string.IsNullOrEmpty(registerModel.ErrorMsg))
                {
                    MessageBox.Show(registerModel.ErrorMsg);
                }
            }
            catch
            {
                // Cleared before the retry call so the recursive RealRegister gets past the IsBusy
                // check at its top.
                IsBusy = false;
                if (tryTimes > 5)
                {
                    Prompt = Visibility.Collapsed;
                    MessageBox.Show("网络错误，请检查错误");
                    tryTimes = 1;
                    return;
                }
                tryTimes++;
                // The retry is an async void call that is not awaited, so this catch block returns
                // at once while the new attempt runs and rebuilds the request from the same
                // arguments.
                RealRegister(userName, password, smsCode, phoneNum, vCode);
            }
        }


        /// <summary>
        /// Registers with a user name, password and sex value. It leaves IsBusy alone, so it
        /// neither waits for a sign-in in progress nor blocks one.
        /// </summary>
        public async void Register(string userName, string password, string sex, string vCode)
        {
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                Prompt = Visibility.Collapsed;
                return;
            }
            else
            {
                // 显示正在登录
                Prompt = Visibility.Visible;
            }
            try
            {
                List<string> parasPairs = new List<string>();
                parasPairs.Add(Parameters.ClientID);
                parasPairs.Add(Parameters.ClientType);
                parasPairs.Add(Parameters.ClientVersion);
                parasPairs.Add(Parameters.IMEI);
                parasPairs.Add(Parameters.NetType);
                parasPairs.Add("passwd=" + Convert.ToBase64String(password.ToByteArrayByUTF8Format()));
                parasPairs.Add("sex=" + sex);               
                parasPairs.Add("un=" + userName);
                parasPairs.Add("vcode=" + vCode);
                parasPairs.Add("vcode_md5=" + VCodeMD5);
                string postStr = SignHelper.GetParaWithSign(parasPairs);
                Stream responseStream = await WebHelper.GetStreamByPost(RequestURL.Register, postStr.ToByteArrayByUTF8Format());
                RegisterModel registerModel = DataContractJSONSerializationHelper.Deserialize(responseStream, typeof(RegisterModel)) as RegisterModel;

                // 隐藏正在进行提示
                Prompt = Visibility.Collapsed;

                // On success the same four cache values as sign-in are stored, but LoginName is
                // not written.
                if (registerModel.ErrorCode == "0")//登录成功
                {
                    StorageSettings.UserCache.Value.TBS = registerModel.Anti.Tbs;
                    StorageSettings.UserCache.Value.BDUSS = registerModel.User.BDUSS;
                    StorageSettings.UserCache.Value.UID = registerModel.User.Id;
                    StorageSettings.UserCache.Value.UserName = registerModel.User.Name;
                    this.UserName = registerModel.User.Name;
                    GlobalNavigationService.SafylyToMainPage();
                }
                else if (registerModel.ErrorCode == CapiErrno.NEED_VCODE) //需要验证码
                {
                    VCodeVisible = Visibility.Visible;
                    VCodeUrl = registerModel.Anti.VCodePicUrl;
                    VCodeMD5 = registerModel.Anti.VCodeMd5;
                }
                else if (registerModel.ErrorCode == CapiErrno.USERNAME_HAS_REGED)
                {
                    MessageBox.Show(registerModel.ErrorMsg);
                }
            }
            catch
            {
                // Same limit as the other retries, sharing tryTimes, so failures earlier in
                // RealRegister or Login leave fewer attempts here.
                if (tryTimes > 5)
                {
                    Prompt = Visibility.Collapsed;
                    MessageBox.Show("网络错误，请检查错误");
                    tryTimes = 1;
                    return;
                }
                tryTimes++;
                Register(userName, password, sex, vCode);
            }
        }


        /// <summary>
        /// Signs in with a user name and password, plus a verification code once the server has
        /// asked for one.
        /// </summary>
        public async void Login(string userName, string password, string isphone, string vCode)
        {
            if (IsBusy)
            {
                return;
            }
            else
                IsBusy = true;
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                IsBusy = false;
                Prompt = Visibility.Collapsed;
                return;
            }
            else
            {
                // 显示正在登录
                Prompt = Visibility.Visible;
            }
            try
            {
                List<string> parasPairs = new List<string>();
                parasPairs.Add(Parameters.ClientID);
                parasPairs.Add(Parameters.ClientType);
                parasPairs.Add(Parameters.ClientVersion);
                parasPairs.Add(Parameters.IMEI);
                // isphone is sent exactly as the caller passes it.
                parasPairs.Add("isphone=" + isphone);
                parasPairs.Add(Parameters.NetType);
                parasPairs.Add("passwd=" + Convert.ToBase64String(password.ToByteArrayByUTF8Format()));
                parasPairs.Add("un=" + userName);
                // Tick count at the moment of the call, so two login bodies built from the same
                // input still differ.
                parasPairs.Add("random=" + DateTime.Now.Ticks);
                parasPairs.Add("vcode=" + vCode);
                parasPairs.Add("vcode_md5=" + VCodeMD5);
                string postStr = SignHelper.GetParaWithSign(parasPairs);
                Stream responseStream = await WebHelper.GetStreamByPost(RequestURL.Login, postStr.ToByteArrayByUTF8Format());
                LoginModel loginModel = DataContractJSONSerializationHelper.Deserialize(responseStream, typeof(LoginModel)) as LoginModel;
                // Cleared before the outcome is handled, so a message box shown below does not
                // leave the flag set.
                IsBusy = false;
                // 隐藏正在进行提示
                Prompt = Visibility.Collapsed;

                if (loginModel.ErrorCode == "0")//登录成功
                {
                    // A success gives the next run its full number of tries again.
                    tryTimes = 0;
                    // Only a successful Login writes LoginName; the registration paths store just
                    // the user cache.
                    StorageSettings.LoginName.Value = userName;
                    StorageSettings.UserCache.Value.TBS = loginModel.Anti.Tbs;
                    StorageSettings.UserCache.Value.BDUSS = loginModel.User.BDUSS;
                    StorageSettings.UserCache.Value.UID = loginModel.User.Id;
                    StorageSettings.UserCache.Value.UserName = loginModel.User.Name;
                    this.UserName = loginModel.User.Name;
                    GlobalNavigationService.SafylyToMainPage();
                }
                else if (loginModel.ErrorCode == CapiErrno.USERNAME_OR_PASSWD_ERROR)
                {
                    // Hides any verification-code box from an earlier reply before showing the
                    // server's message.
                    VCodeVisible = Visibility.Collapsed;
                    MessageBox.Show(loginModel.ErrorMsg);
                }
                else if (loginModel.ErrorCode == CapiErrno.NEED_VCODE) //登录失败 ，需要验证码
                {
                    VCodeVisible = Visibility.Visible;
                    VCodeUrl = loginModel.Anti.VCodePicUrl;
                    VCodeMD5 = loginModel.Anti.VCodeMd5;
                }
                else if (loginModel.ErrorCode == CapiErrno.VCODE_INPUT_ERROR) // 需要刷新验证码
                {
                    // A wrong code is handled like a first request: a new picture and MD5 replace
                    // the old ones, so the next attempt sends the new MD5.
                    VCodeVisible = Visibility.Visible;
                    VCodeUrl = loginModel.Anti.VCodePicUrl;
                    VCodeMD5 = loginModel.Anti.VCodeMd5;
                }
            }
            catch
            {
                IsBusy = false;
                // Same counter and limit as RealRegister; trace and reset are described on the
                // tryTimes field.
                if (tryTimes > 5)
                {
                    Prompt = Visibility.Collapsed;
                    MessageBox.Show("网络错误，请检查错误");
                    tryTimes = 1;
                    return;
                }
                tryTimes++;
                Login(userName, password, isphone, vCode);
            }
        }

        /// <summary>
        /// Lists the user's followed forums for the first page only (pn=1). It needs the BDUSS
        /// stored by a successful sign-in. A failed request shows the network error.
        /// </summary>
        public async void LikeBar()
        {
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;

            }
            List<string> parasPairs = new List<string>();
            // BDUSS goes first in the list, ahead of the Parameters fields the other requests
            // start with.
            parasPairs.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            parasPairs.Add(Parameters.ClientID);
            parasPairs.Add(Parameters.ClientType);
            parasPairs.Add(Parameters.ClientVersion);
            parasPairs.Add(Parameters.IMEI);
            parasPairs.Add(Parameters.NetType);
            parasPairs.Add("pn=1");
            // The body is built before the try block, so only the post and the parse are covered
            // by the error message below.
            string postStr = SignHelper.GetParaWithSign(parasPairs);
            try
            {
                Stream responseStream = await WebHelper.GetStreamByPost(RequestURL.FavoLikeBar, postStr.ToByteArrayByUTF8Format());
                FavoLikeModel favoLikeModel = DataContractJSONSerializationHelper.Deserialize(responseStream, typeof(FavoLikeModel)) as FavoLikeModel;
                // Each forum name opens its own message box, one after another, so a list of ten
                // names means ten dialogs.
                foreach (var item in favoLikeModel.ForumList)
                {
                    MessageBox.Show(item.Name);
                }
            }
            catch
            {
                MessageBox.Show("网络错误，请检查错误");
            }
        }

        //获取验证码
        public async void GetSMSCode(string phoneNum)
        {
            // Offline shows a toast and returns; this method does not use the Prompt indicator,
            // IsBusy or tryTimes.
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }
            List<string> parasPairs = new List<string>();
            parasPairs.Add(Parameters.ClientID);
            parasPairs.Add(Parameters.ClientType);
            parasPairs.Add(Parameters.ClientVersion);
            parasPairs.Add(Parameters.IMEI);
            parasPairs.Add(Parameters.NetType);
            // The body holds only the client fields and the phone number, with no user or code
            // values.
            parasPairs.Add("phonenum=" + phoneNum);
            string postStr = SignHelper.GetParaWithSign(parasPairs);

            try
            {
                Stream responseStream = await WebHelper.GetStreamByPost(RequestURL.GetSMSCode, postStr.ToByteArrayByUTF8Format());
                // Only ErrorCode and ErrorMsg are read from the reply, which is parsed as a
                // ThemePageModel.
                ThemePageModel smsCodeModel = DataContractJSONSerializationHelper.Deserialize(responseStream, typeof(ThemePageModel)) as ThemePageModel;

                if (smsCodeModel.ErrorCode == "0")
                {
                    Utilities.ShowToastPrompt("", "发送成功");
                    // True goes to recipients registered with the "RepeatSend" token only when the
                    // server returns "0".
                    Messenger.Default.Send<bool>(true, "RepeatSend");
                }
                else if (!string.IsNullOrEmpty(smsCodeModel.ErrorMsg))
                {
                    MessageBox.Show(smsCodeModel.ErrorMsg);
                }
            }
            catch
            {
                // Unlike the sign-in paths there is no retry: one failed post or parse shows this
                // message and ends.
                MessageBox.Show("网络错误，请检查错误");
            }
        }
    }
}
