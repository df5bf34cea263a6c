/*
 * Loads and edits member profile data: the signed-in user's own profile, another member's profile,
 * and paged lists of the members a user follows and of that user's fans. Each request method
 * checks the network, raises a progress flag, builds a parameter list that SignHelper turns into
 * one signed string, posts it as UTF-8 with WebHelper, and deserializes the JSON reply. Successful
 * replies fill a bound property or collection and send Messenger notifications that views listen
 * for. Commands navigate first and then start the matching loader, so the target page opens while
 * the request is still running. The request methods share one retry counter, and the two member
 * lists share one CurrentPage paging object.
 */
using VelvoLio.Constans;
using VelvoLio.Model;
using VelvoLio.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using VelvoLio.Model.SubModel;
using System.Windows.Controls;

namespace VelvoLio.ViewModel
{
    /// <summary>
    /// One instance holds the own profile, the viewed member's profile and both member lists, so
    /// opening another profile or list replaces what the previous call stored.
    /// </summary>
    public class PersonalDataViewModel:ViewModelBase
    {
        /// <summary>
        /// Retry count shared by all five request methods rather than kept per method. For example,
        /// three failed concern-list calls leave only two more retries for a failing fans call
        /// before the error toast. A personal-data reply sets it back to 0, and so does any catch
        /// that finds it at 5 or more.
        /// </summary>
        private int tryTimes = 0;

        private PageModel currentPage;
        /// <summary>
        /// Lazily created paging state used by both the concern and the fans list. The list
        /// commands reset it to page 1 of 1 before loading, and each list reply overwrites it. Its
        /// setter raises no change notification.
        /// </summary>
        public PageModel CurrentPage
        {
            get { return currentPage ?? (currentPage = new PageModel()); }
            set { currentPage = value; }
        }

        private ObservableCollection<UserModel> concernList;
        /// <summary>
        /// Lazily created on first read. GetConcern clears and refills it on every successful
        /// reply, so it holds one page at a time.
        /// </summary>
        public ObservableCollection<UserModel> ConcernList
        {
            get { return concernList ?? (concernList = new ObservableCollection<UserModel>()); }
            set { concernList = value; }
        }

        private ObservableCollection<UserModel> fansList;
        /// <summary>
        /// Lazily created on first read. GetFans clears and refills it, one page at a time, in the
        /// same way as ConcernList.
        /// </summary>
        public ObservableCollection<UserModel> FansList
        {
            get { return fansList ?? (fansList = new ObservableCollection<UserModel>()); }
            set { fansList = value; }
        }

        private PersonalDataModel personalData;
        /// <summary>
        /// Null until the first successful self load, unlike OtherPersonalData, which creates an
        /// empty model on read. ModifyProfile updates its User in place after a successful edit.
        /// </summary>
        public PersonalDataModel PersonalData
        {
            get { return personalData; }
            set
            {
                personalData = value;
                RaisePropertyChanged("PersonalData");
            }
        }

        private PersonalDataModel otherPersonalData;
        /// <summary>
        /// Profile of the member being viewed. Setting it to null raises the change, and the
        /// binding then reads a fresh empty PersonalDataModel from the getter. This is how the
        /// navigation commands blank the page before the new reply arrives.
        /// </summary>
        public PersonalDataModel OtherPersonalData
        {
            get { return otherPersonalData ?? (otherPersonalData = new PersonalDataModel()); }
            set
            {
                otherPersonalData = value;
                RaisePropertyChanged("OtherPersonalData");
            }
        }

        #region 跳转到其他用户个人信息页面
        private RelayCommand<UserModel> toPersonalDataPageCommand;
        public RelayCommand<UserModel> ToPersonalDataPageCommand
        {
            get
            {
                // Order matters: clear the old profile, navigate using the display name, then
                // start the fetch with isSelf false. GetPersonalData is async void, so the command
                // returns once the request is sent, and the page fills in when OtherPersonalData
                // is set.
                return toPersonalDataPageCommand ?? (toPersonalDataPageCommand = new RelayCommand<UserModel>(user =>
                {
                    OtherPersonalData = null;
                    GlobalNavigationService.SafylyToPersonalDataPage(user.NameShow);
                    GetPersonalData(user.Id, false);
                }));
            }
        }

        private RelayCommand<AuthorModel> forumToPersonalDataPageCommand;
        public RelayCommand<AuthorModel> ForumToPersonalDataPageCommand
        {
            get
            {
                // Same steps as ToPersonalDataPageCommand, taking an AuthorModel parameter and
                // reading its NameShow and Id.
                return forumToPersonalDataPageCommand ?? (forumToPersonalDataPageCommand = new RelayCommand<AuthorModel>(user =>
                {
                    OtherPersonalData = null;
                    GlobalNavigationService.SafylyToPersonalDataPage(user.NameShow);
                    GetPersonalData(user.Id, false);
                }));
            }
        }

        private RelayCommand<ReplyerModel> remindToPersonalDataPageCommand;
        public RelayCommand<ReplyerModel> RemindToPersonalDataPageCommand
        {
            get
            {
                // Same steps again for a ReplyerModel parameter, reading its NameShow and Id.
                return remindToPersonalDataPageCommand ?? (remindToPersonalDataPageCommand = new RelayCommand<ReplyerModel>(user =>
                {
                    OtherPersonalData = null;
                    GlobalNavigationService.SafylyToPersonalDataPage(user.NameShow);
                    GetPersonalData(user.Id, false);
                }));
            }
        }
        #endregion

        private bool personalProgress = false;
        /// <summary>
        /// Busy flag for self loads. GetPersonalData also uses it as a guard, so a second self
        /// request made while one is pending returns at once without sending anything.
        /// </summary>
        public bool PersonalProgress
        {
            get { return personalProgress; }
            set
            {
                personalProgress = value;
                RaisePropertyChanged("PersonalProgress");
            }
        }

        private bool otherProgress = false;
        /// <summary>
        /// Busy flag shared by other-profile loads and Concern. Unlike PersonalProgress, it never
        /// blocks a repeat call.
        /// </summary>
        public bool OtherProgress
        {
            get { return otherProgress; }
            set
            {
                otherProgress = value;
                RaisePropertyChanged("OtherProgress");
            }
        }

        #region 获取数据

        /// <summary>
        /// 获取个人数据
        /// </summary>
        /// <param name="uid">用户uid</param>
        public async void GetPersonalData(string uid, bool isSelf = true)
        {
            // 检查网络
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                // Returns before any flag is raised, so the progress state stays as it was.
                return;
            }

            // isSelf picks both the guard and the target. True, the default, writes PersonalData
            // and the stored profile; false writes OtherPersonalData.
            if (isSelf)
            {
                if (PersonalProgress)
                {
                    return;
                }
                PersonalProgress = true;
            }
            else
            {
                OtherProgress = true;
            }

            var paralist = new List<string>();
            // The session value is read from the cache on every call. A not-logged-in reply
            // empties it, and later requests then send an empty BDUSS.
            paralist.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            paralist.Add(Parameters.ClientID);
            paralist.Add(Parameters.ClientType);
            paralist.Add(Parameters.ClientVersion);
            paralist.Add(Parameters.IMEI);
            paralist.Add(Parameters.NetType);
            paralist.Add("uid=" + uid);
            // The list is handed to SignHelper.GetParaWithSign, and the string it returns is the
            // body that gets posted.
            string parastr = SignHelper.GetParaWithSign(paralist);

            try
            {
                var stream = await WebHelper.GetStreamByPost(RequestURL.PersonalData, parastr.ToByteArrayByUTF8Format());
                // If the reply is not a PersonalDataModel, the as-cast yields null and the
                // ErrorCode read below throws, which sends control to the catch and retry path.
                var personaldata = DataContractJSONSerializationHelper.Deserialize(stream, typeof(PersonalDataModel)) as PersonalDataModel;
                // Only the flag of this kind of request is cleared, so a self response does not
                // hide the spinner of a pending request for another member, nor the reverse.
                if (isSelf)
                {
                    PersonalProgress = false;
                }
                else
                {
                    OtherProgress = false;
                }
                // A success gives later failures their full number of retries again.
                tryTimes = 0;

                // ErrorCode is compared as a string. "0" is success, CapiErrno.USER_NOT_LOGIN
                // forces a new sign-in, and any other code only shows ErrorMsg when it is
                // non-empty; otherwise nothing is shown.
                if (personaldata.ErrorCode == "0")
                {
                    // Builds the full portrait address by prefixing Parameters.PhotoUrl to the
                    // portrait key from the reply.
                    personaldata.User.PortraitUrl = Parameters.PhotoUrl + personaldata.User.Portrait;
                    if (isSelf)
                    {
                        if (PersonalData == null)
                        {
                            PersonalData = new PersonalDataModel();
                        }
                        PersonalData = personaldata;
                        // Also stores the profile in the persisted MyProfile setting under the
                        // signed-in user's UID.
                        StorageSettings.MyProfile.Value[StorageSettings.UserCache.Value.UID] = personaldata;
                    }
                    else
                    {
                        OtherPersonalData = personaldata;
                        // Views listening on the "PersonalSuccess" token learn that the viewed
                        // profile is ready. Concern sends the same message after a follow change.
                        Messenger.Default.Send<bool>(true, "PersonalSuccess");
                    }
                }
                else if (personaldata.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    // BDUSS is emptied before navigating to the login page, so any request started
                    // afterwards sends an empty session value.
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!string.IsNullOrEmpty(personaldata.ErrorMsg))
                {
                    MessageBox.Show(personaldata.ErrorMsg);
                }
            }
            catch (Exception)
            {
                // Both flags are cleared whatever isSelf was, so a failure here also hides the
                // spinner of a pending profile or Concern request of the other kind.
                PersonalProgress = false;
                OtherProgress = false;
                // Counting with a single failing request: the first call and five retries fail
                // with the counter at 0 to 5. When the sixth attempt fails, it finds 5, resets to
                // 0 and shows Parameters.ErrorMsg instead of retrying.
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", Parameters.ErrorMsg);
                    return;
                }
                // Retry is fire-and-forget: the async void call runs up to its first await before
                // returning, so the counter is bumped after the retry has already sent its
                // request. The counter resets when a call fails with it at 5 or more, and when a
                // response arrives.
                this.GetPersonalData(uid, isSelf);
                tryTimes++;
            }
        }

        #region TopBar按钮
        private RelayCommand<string> toConcernPageCommand;
        public RelayCommand<string> ToConcernPageCommand
        {
            //跳转至关注页面
            get
            {
                // Navigates first, then resets the shared CurrentPage to page 1 of 1 with no
                // previous or next page, so the list page does not show the old list's paging
                // while the reply is pending. A null parameter loads the signed-in user's list.
                // The uid used becomes concernUid, which the paging commands below reuse.
                return toConcernPageCommand ?? (toConcernPageCommand = new RelayCommand<string>(uid =>
                      {
                          GlobalNavigationService.SafylyToConcernPage();
                          CurrentPage.CurrentPage = "1";
                          CurrentPage.TotalPage = "1";
                          CurrentPage.HasPrev = "0";
                          CurrentPage.HasMore = "0";
                          if (uid == null)
                          {
                              GetConcern(StorageSettings.UserCache.Value.UID);
                          }
                          else
                          {
                              GetConcern(uid);
                          }
                      }));
            }
        }

        private RelayCommand<string> toConcernPagePrevCommand;
        public RelayCommand<string> ToConcernPagePrevCommand
        {
            get
            {
                return toConcernPagePrevCommand ?? (toConcernPagePrevCommand = new RelayCommand<string>(uid =>
                    {
                        // Prev and Next compute from the number in CurrentPage.CurrentPage and do
                        // not check HasPrev or HasMore. They page the list of the uid it was
                        // opened for.
                        GetConcern(concernUid, (Convert.ToInt32(CurrentPage.CurrentPage) - 1).ToString());
                    }));
            }
        }

        private RelayCommand<string> toConcernPageNextCommand;
        public RelayCommand<string> ToConcernPageNextCommand
        {
            get
            {
                return toConcernPageNextCommand ?? (toConcernPageNextCommand = new RelayCommand<string>(uid =>
                    {
                        // Example: with CurrentPage.CurrentPage at "3", Next requests pn "4" and
                        // Prev requests pn "2".
                        GetConcern(concernUid, (Convert.ToInt32(CurrentPage.CurrentPage) + 1).ToString());
                    }));
            }
        }

        private RelayCommand<string> toConcernPageHomeCommand;
        public RelayCommand<string> ToConcernPageHomeCommand
        {
            get
            {
                return toConcernPageHomeCommand ?? (toConcernPageHomeCommand = new RelayCommand<string>(uid =>
                {
                    // Reloads page 1 of the same user's list.
                    GetConcern(concernUid, "1");
                }));
            }
        }

        private RelayCommand<string> toConcernPageLastCommand;
        public RelayCommand<string> ToConcernPageLastCommand
        {
            get
            {
                return toConcernPageLastCommand ?? (toConcernPageLastCommand = new RelayCommand<string>(uid =>
                {
                    // TotalPage is the page count that GetConcern computed from TotalCount, so
                    // Last requests that page number. Before any reply arrives it is "1" from the
                    // reset.
                    GetConcern(concernUid, CurrentPage.TotalPage);
                }));
            }
        }

        private RelayCommand<string> toConcernPageJumpCommand;
        public RelayCommand<string> ToConcernPageJumpCommand
        {
            //跳转至关注列表指定页
            get
            {
                return toConcernPageJumpCommand ?? (toConcernPageJumpCommand = new RelayCommand<string>((pn) =>
                      {
                          // pn is passed through unchanged, so the view supplies the page number
                          // as text.
                          GetConcern(concernUid, pn);
                      }));
            }
        }
        #endregion

        private bool concernProgress = false;
        /// <summary>
        /// Busy flag only. Overlapping GetConcern calls are not blocked, and each reply clears and
        /// refills ConcernList, so the reply handled last decides what is shown.
        /// </summary>
        public bool ConcernProgress
        {
            get { return concernProgress; }
            set
            {
                concernProgress = value;
                RaisePropertyChanged("ConcernProgress");
            }
        }

        private string concernUid;//关注列表所属用户，翻页时沿用

        /// <summary>
        /// 获取关注列表
        /// </summary>
        /// <param name="uid">用户ID</param>
        public async void GetConcern(string uid, string pn = "1")
        {
            // Set before the network check, so even a call that returns early for lack of network
            // changes whose list the paging commands target next.
            concernUid = uid;
            // 检查网络
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }
            ConcernProgress = true;

            var paralist = new List<string>();
            paralist.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            paralist.Add(Parameters.ClientID);
            paralist.Add(Parameters.ClientType);
            paralist.Add(Parameters.ClientVersion);
            paralist.Add(Parameters.IMEI);
            paralist.Add(Parameters.NetType);
            // pn is sent as given, "1" by default. The page number the server reports comes back
            // in Page.CurrentPage.
            paralist.Add("pn=" + pn);
            paralist.Add("uid=" + uid);
            string parastr = SignHelper.GetParaWithSign(paralist);

            try
            {
                var stream = await WebHelper.GetStreamByPost(RequestURL.MyConcern, parastr.ToByteArrayByUTF8Format());
                var concerndata = DataContractJSONSerializationHelper.Deserialize(stream, typeof(ConcernModel)) as ConcernModel;
                ConcernProgress = false;

                if (concerndata.ErrorCode == "0")
                {
                    // The list is cleared before the empty check, so an empty page leaves the view
                    // with no items. "NoConcern" is sent only when page 1 is empty, and
                    // CurrentPage keeps its earlier values whenever a page is empty.
                    ConcernList.Clear();
                    if (concerndata.UserList.Length <= 0)
                    {
                        if (pn == "1")
                        {
                            Messenger.Default.Send<bool>(true, "NoConcern");
                        }
                        return;
                    }
                    foreach (UserModel user in concerndata.UserList)
                    {
                        // Turns the portrait key into a full image address by prefixing a fixed
                        // portrait path.
                        user.Portrait = "http://tb.himg.baidu.com/sys/portraitn/item/" + user.Portrait;
                        ConcernList.Add(user);
                    }
                    CurrentPage.CurrentPage = concerndata.Page.CurrentPage;
                    // Page count is TotalCount divided by 20 and rounded up. "45" gives 45 / 20.0
                    // = 2.25, rounded up to 3; "40" gives exactly 2; "0" gives 0.
                    CurrentPage.TotalPage = Math.Ceiling((Convert.ToInt32(concerndata.Page.TotalCount) / 20.0)).ToString();
                    CurrentPage.HasPrev = concerndata.Page.HasPrev;
                    CurrentPage.HasMore = concerndata.Page.HasMore;
                    Messenger.Default.Send<bool>(true, "ConcernTop");
                    // Sent after CurrentPage is updated. The message carries the reply's own Page
                    // object, not CurrentPage.
                    Messenger.Default.Send<PageModel>(concerndata.Page, "ConcernPage");
                }
                else if (concerndata.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!string.IsNullOrEmpty(concerndata.ErrorMsg))
                {
                    MessageBox.Show(concerndata.ErrorMsg);
                }
            }
            catch (Exception)
            {
                ConcernProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", Parameters.ErrorMsg);
                    return;
                }
                // Retries with the same uid and pn, which also sets concernUid again. The counter
                // is shared with the other request methods.
                this.GetConcern(uid, pn);
                tryTimes++;
            }
        }
        #endregion

        #region 获取粉丝数据
        #region TopBar按钮
        private RelayCommand<string> toFansPageCommand;
        public RelayCommand<string> ToFansPageCommand
        {
            //跳转至粉丝页面
            get
            {
                // Same order as ToConcernPageCommand: navigate, reset CurrentPage, then load. Both
                // lists use that one paging object, so opening either list resets the page state
                // the other was using.
                return toFansPageCommand ?? (toFansPageCommand = new RelayCommand<string>(uid =>
                     {
                         GlobalNavigationService.SafylyToFansPage();
                         CurrentPage.CurrentPage = "1";
                         CurrentPage.TotalPage = "1";
                         CurrentPage.HasPrev = "0";
                         CurrentPage.HasMore = "0";
                         // A null uid loads the signed-in user's fans, any other uid that member's.
                         if (uid == null)
                         {
                             GetFans(StorageSettings.UserCache.Value.UID);
                         }
                         else
                         {
                             GetFans(uid);
                         }
                     }));
            }
        }

        private RelayCommand<string> toFansPagePrevCommand;
        public RelayCommand<string> ToFansPagePrevCommand
        {
            get
            {
                return toFansPagePrevCommand ?? (toFansPagePrevCommand = new RelayCommand<string>(uid =>
                    {
                        // Example: on page "2", Prev requests pn "1" and Next requests pn "3",
                        // both for fansUid.
                        GetFans(fansUid, (Convert.ToInt32(CurrentPage.CurrentPage) - 1).ToString());
                    }));
            }
        }

        private RelayCommand<string> toFansPageNextCommand;
        public RelayCommand<string> ToFansPageNextCommand
        {
            get
            {
                return toFansPageNextCommand ?? (toFansPageNextCommand = new RelayCommand<string>(uid =>
                    {
                        GetFans(fansUid, (Convert.ToInt32(CurrentPage.CurrentPage) + 1).ToString());
                    }));
            }
        }

        private RelayCommand<string> toFansPageHomeCommand;
        public RelayCommand<string> ToFansPageHomeCommand
        {
            get
            {
                return toFansPageHomeCommand ?? (toFansPageHomeCommand = new RelayCommand<string>(uid =>
                {
                    GetFans(fansUid, "1");
                }));
            }
        }

        private RelayCommand<string> toFansPageLastCommand;
        public RelayCommand<string> ToFansPageLastCommand
        {
            get
            {
                return toFansPageLastCommand ?? (toFansPageLastCommand = new RelayCommand<string>(uid =>
                {
                    // Requests the last page computed by GetFans, or "1" straight after the reset.
                    GetFans(fansUid, CurrentPage.TotalPage);
                }));
            }
        }

        private RelayCommand<string> toFansPageJumpCommand;
        public RelayCommand<string> ToFansPageJumpCommand
        {
            //跳转至粉丝列表指定页
            get
            {
                return toFansPageJumpCommand ?? (toFansPageJumpCommand = new RelayCommand<string>((pn) =>
                      {
                          GetFans(fansUid, pn);
                      }));
            }
        }
        #endregion

        private bool fansProgress = false;
        /// <summary>
        /// Busy flag only. It does not block overlapping GetFans calls.
        /// </summary>
        public bool FansProgress
        {
            get { return fansProgress; }
            set
            {
                fansProgress = value;
                RaisePropertyChanged("FansProgress");
            }
        }

        private string fansUid;//粉丝列表所属用户，翻页时沿用

        /// <summary>
        /// 获取粉丝信息
        /// </summary>
        /// <param name="uid">用户ID</param>
        public async void GetFans(string uid, string pn="1")
        {
            // Like concernUid, this is set before the network check. The fans paging commands
            // reuse it.
            fansUid = uid;
            // 检查网络
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }
            FansProgress = true;

            var paralist = new List<string>();
            paralist.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            paralist.Add(Parameters.ClientID);
            paralist.Add(Parameters.ClientType);
            paralist.Add(Parameters.ClientVersion);
            paralist.Add(Parameters.IMEI);
            paralist.Add(Parameters.NetType);
            paralist.Add("pn=" + pn);
            paralist.Add("uid=" + uid);
            string parastr = SignHelper.GetParaWithSign(paralist);

            try
            {
                var stream = await WebHelper.GetStreamByPost(RequestURL.MyFans, parastr.ToByteArrayByUTF8Format());
                // Fans replies are read into the same ConcernModel type as the follow list.
                var fansdata = DataContractJSONSerializationHelper.Deserialize(stream, typeof(ConcernModel)) as ConcernModel;
                FansProgress = false;

                if (fansdata.ErrorCode == "0")
                {
                    FansList.Clear();
                    // Mirrors GetConcern: the list is already cleared, "NoFans" is sent only for
                    // an empty page 1, and CurrentPage is left unchanged.
                    if (fansdata.UserList.Length <= 0)
                    {
                        if (pn == "1")
                        {
                            Messenger.Default.Send<bool>(true, "NoFans");
                        }
                        return;
                    }
                    foreach (UserModel user in fansdata.UserList)
                    {
                        user.Portrait = "http://tb.himg.baidu.com/sys/portraitn/item/" + user.Portrait;
                        FansList.Add(user);
                    }
                    CurrentPage.CurrentPage = fansdata.Page.CurrentPage;
                    // Same rounding as the follow list: for example, a TotalCount of "21" gives 2
                    // pages.
                    CurrentPage.TotalPage = Math.Ceiling((Convert.ToInt32(fansdata.Page.TotalCount) / 20.0)).ToString();
                    CurrentPage.HasPrev = fansdata.Page.HasPrev;
                    CurrentPage.HasMore = fansdata.Page.HasMore;
                    Messenger.Default.Send<bool>(true, "FansTop");
                    Messenger.Default.Send<PageModel>(fansdata.Page, "FansPage");
                }
                else if (fansdata.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!string.IsNullOrEmpty(fansdata.ErrorMsg))
                {
                    MessageBox.Show(fansdata.ErrorMsg);
                }

            }
            catch (Exception)
            {
                FansProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", Parameters.ErrorMsg);
                    return;
                }
                // Retries with the same uid and pn, and fansUid is set again on entry.
                this.GetFans(uid, pn);
                tryTimes++;
            }
        }
        #endregion
        #region 对关注某人操作

        /// <summary>
        /// IsConcern true posts to RequestURL.Concern, false to RequestURL.UnConcern. Both send the
        /// same signed parameter list.
        /// </summary>
        public async void Concern(bool IsConcern)
        {
            // 检查网络
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }
            // Shares OtherProgress with other-profile loads, so the profile page spinner covers
            // the follow change too.
            OtherProgress = true;

            var paralist = new List<string>();
            paralist.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            paralist.Add(Parameters.ClientID);
            paralist.Add(Parameters.ClientType);
            paralist.Add(Parameters.ClientVersion);
            paralist.Add(Parameters.IMEI);
            paralist.Add(Parameters.NetType);
            // The target member is identified by OtherPersonalData.User.Portrait. Call this only
            // after the viewed profile has loaded.
            paralist.Add("portrait=" + OtherPersonalData.User.Portrait);
            // The tbs value comes from the cached user data, together with the session value.
            paralist.Add("tbs=" + StorageSettings.UserCache.Value.TBS);
            string parastr = SignHelper.GetParaWithSign(paralist);

            try
            {
                Stream stream;
                // Only the endpoint differs between the two branches.
                if (IsConcern)
                {
                    stream = await WebHelper.GetStreamByPost(RequestURL.Concern, parastr.ToByteArrayByUTF8Format());
                }
                else
                {
                    stream = await WebHelper.GetStreamByPost(RequestURL.UnConcern, parastr.ToByteArrayByUTF8Format());
                }
                var conceerndata = DataContractJSONSerializationHelper.Deserialize(stream, typeof(BaseModel)) as BaseModel;
                OtherProgress = false;

                if (conceerndata.ErrorCode == "0")
                {
                    if (IsConcern)
                    {
                        Utilities.ShowToastPrompt("", "关注成功");
                        // HasConcerned is set locally to "1" or "0" from the kind of request, not
                        // read back from the server. "PersonalSuccess" then tells the profile view
                        // to refresh.
                        OtherPersonalData.User.HasConcerned = "1";
                    }
                    else
                    {
                        Utilities.ShowToastPrompt("", "取消关注成功");
                        OtherPersonalData.User.HasConcerned = "0";
                    }
                    Messenger.Default.Send<bool>(true, "PersonalSuccess");
                }
                else if (conceerndata.ErrorCode == "26")
                {
                    if (!string.IsNullOrEmpty(conceerndata.ErrorMsg))
                    {
                        Utilities.ShowToastPrompt("", conceerndata.ErrorMsg);
                    }
                }
                else if (conceerndata.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!string.IsNullOrEmpty(conceerndata.ErrorMsg))
                {
                    MessageBox.Show(conceerndata.ErrorMsg);
                }
            }
            catch (Exception)
            {
                OtherProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", Parameters.ErrorMsg);
                    return;
                }
                // Retries the same follow or unfollow request. Earlier failures in the other
                // request methods count against the same limit.
                this.Concern(IsConcern);
                tryTimes++;
            }
        }
        #endregion
        #region 设置头像、修改个人资料
        private bool modifyProgress = false;

        /// <summary>
        /// Busy flag for the profile edit request. It does not block repeat calls.
        /// </summary>
        public bool ModifyProgress
        {
            get { return modifyProgress; }
            set
            {
                modifyProgress = value;
                RaisePropertyChanged("ModifyProgress");
            }
        }

        /// <summary>
        /// 修改个人信息
        /// </summary>
        public async void ModifyProfile(string sex, string intro)
        {
            // 检查网络
            if (!Utilities.CheckNetWorkIsAlivalibe())
            {
                Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                return;
            }

            ModifyProgress = true;
            var paralist = new List<string>();
            paralist.Add("BDUSS=" + StorageSettings.UserCache.Value.BDUSS);
            paralist.Add(Parameters.ClientID);
            paralist.Add(Parameters.ClientType);
            paralist.Add(Parameters.ClientVersion);
            paralist.Add(Parameters.IMEI);
            // The intro entry is added before the NetType entry and the sex entry after it. Both
            // values are appended exactly as passed in.
            paralist.Add("intro=" + intro);
            paralist.Add(Parameters.NetType);
            paralist.Add("sex=" + sex);
            string parastr = SignHelper.GetParaWithSign(paralist);
            try
            {
                var stream = await WebHelper.GetStreamByPost(RequestURL.Modify, parastr.ToByteArrayByUTF8Format());
                var modifydata = DataContractJSONSerializationHelper.Deserialize(stream, typeof(BaseModel)) as BaseModel;
                ModifyProgress = false;
                if (modifydata.ErrorCode == "0")
                {
                    Utilities.ShowToastPrompt("", "修改成功");
                    // On success the edited values are written into PersonalData.User locally,
                    // with no reload, and the page is left via SafelyBack. On any other reply the
                    // page stays open.
                    PersonalData.User.Intro = intro;
                    PersonalData.User.Sex = sex;
                    GlobalNavigationService.SafelyBack();
                }
                else if (modifydata.ErrorCode == CapiErrno.USER_NOT_LOGIN)
                {
                    MessageBox.Show("用户未登录或登录已过期");
                    StorageSettings.UserCache.Value.BDUSS = "";
                    GlobalNavigationService.SafylyToLogRegPage();
                }
                else if (!string.IsNullOrEmpty(modifydata.ErrorMsg))
                {
                    MessageBox.Show(modifydata.ErrorMsg);
                }
            }
            catch (Exception)
            {
                ModifyProgress = false;
                if (tryTimes >= 5)
                {
                    tryTimes = 0;
                    Utilities.ShowToastPrompt("", Parameters.ErrorMsg);
                    return;
                }
                // Retries with the same sex and intro. Because the counter is shared, failures
                // elsewhere reduce the number of retries left here.
                this.ModifyProfile(sex, intro);
                tryTimes++;
            }
        }
        #endregion
    }
}
