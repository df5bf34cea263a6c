/*
 * Tests the profile side of PersonalDataViewModel against a fresh forum server: reading and
 * editing one's own profile, opening another user's profile, following and unfollowing, and paging
 * through following and fans lists, for oneself and for another user. Each test logs in through
 * Phone, triggers a command or method, and polls until the view model or a Messenger token shows
 * the result. Some listeners are registered before LogIn, so messages sent while the login is
 * processed are not missed. Server-side effects are checked through Phone.State.
 */
using System.Linq;
using VelvoLio.Constans;
using VelvoLio.Model.SubModel;
using VelvoLio.Utility;
using Xunit;

namespace VelvoLio.Tests
{
    public class PeopleTests
    {
        [Fact]
        public void MyProfile()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                // The current user's id comes from the cache that login filled.
                phone.Personal.GetPersonalData(StorageSettings.UserCache.Value.UID, true);
                Phone.Until(() => phone.Personal.PersonalData != null, "profile");
                var user = phone.Personal.PersonalData.User;
                Assert.Equal("喜欢 Windows Phone", user.Intro);
                // PortraitUrl is built by appending the portrait value from the server to
                // Parameters.PhotoUrl.
                Assert.Equal(Parameters.PhotoUrl + phone.State.UserById("1001").Portrait, user.PortraitUrl);
                // Assert.Same requires the cache to hold the very object the view model shows, not
                // a copy, under user id "1001".
                Assert.Same(phone.Personal.PersonalData, StorageSettings.MyProfile.Value["1001"]);
            }
        }

        [Fact]
        public void EditMyProfile()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                phone.Personal.GetPersonalData(StorageSettings.UserCache.Value.UID, true);
                Phone.Until(() => phone.Personal.PersonalData != null, "profile");
                // Opening the edit page first gives the app a page to leave. After ModifyProfile
                // the test waits for the return to MainPage.
                GlobalNavigationService.SafylyToModifyProfilePage();
                // The "&" in the new intro checks that the text survives the request encoding and
                // comes back unchanged.
                phone.Personal.ModifyProfile("2", "新的简介 & 更多");
                Phone.Until(() => phone.Page == "/View/MainPage.xaml", "back");
                Assert.Contains("修改成功", phone.Toasts);
                Assert.Equal("新的简介 & 更多", phone.Personal.PersonalData.User.Intro);

                // Clearing PersonalData means the next wait can only end once a fresh copy
                // arrives. The second check then reads the server's stored values, not the local
                // edit.
                phone.Personal.PersonalData = null;
                phone.Personal.GetPersonalData(StorageSettings.UserCache.Value.UID, true);
                Phone.Until(() => phone.Personal.PersonalData != null, "profile again");
                Assert.Equal("新的简介 & 更多", phone.Personal.PersonalData.User.Intro);
                Assert.Equal("2", phone.Personal.PersonalData.User.Sex);
            }
        }

        [Fact]
        public void AnotherUsersProfile()
        {
            using (var phone = new Phone())
            {
                // Registered before login, so the PersonalSuccess message from opening the profile
                // cannot slip past.
                var success = phone.Listen("PersonalSuccess");
                phone.LogIn("velvo", "123456");
                // This command takes an AuthorModel, while ToPersonalDataPageCommand in
                // FollowAndUnfollow takes a UserModel. Either way the profile page opens with the
                // name in its query.
                phone.Personal.ForumToPersonalDataPageCommand.Execute(new AuthorModel { Id = "1002", NameShow = "lio" });
                Phone.Until(() => success() == true, "PersonalSuccess");
                Assert.Equal("/View/PersonalDataPage.xaml?Name=lio", phone.Page);
                var user = phone.Personal.OtherPersonalData.User;
                Assert.Equal("lio", user.Name);
                // Counts and flags come back as strings. HasConcerned "1" means velvo already
                // follows lio in the server data.
                Assert.Equal("1", user.HasConcerned);
                Assert.Equal("2", user.LikeForumNum);
                Assert.Equal("1", user.ConcernNum);
                Assert.Equal("1", user.FansNum);
            }
        }

        [Fact]
        public void FollowAndUnfollow()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                phone.Personal.ToPersonalDataPageCommand.Execute(new UserModel { Id = "1003", NameShow = "mutu" });
                Phone.Until(() => phone.Personal.OtherPersonalData.User != null, "profile");
                Assert.Equal("0", phone.Personal.OtherPersonalData.User.HasConcerned);

                // Concern(true) follows and Concern(false) unfollows; HasConcerned flips between
                // "0" and "1" on the shown profile.
                phone.Personal.Concern(true);
                Phone.Until(() => phone.Personal.OtherPersonalData.User.HasConcerned == "1", "followed");
                Assert.Contains("关注成功", phone.Toasts);
                // The server records follows by user name, so the check is for "mutu" in velvo's
                // Follows.
                Assert.Contains("mutu", phone.State.UserById("1001").Follows);
                // Following twice gives a toast here, unlike liking a forum twice, which gives a
                // message box.
                phone.Personal.Concern(true);
                Phone.Until(() => phone.Toasts.Contains("您已经关注过该用户"), "26");

                phone.Personal.Concern(false);
                Phone.Until(() => phone.Personal.OtherPersonalData.User.HasConcerned == "0", "unfollowed");
                Assert.Contains("取消关注成功", phone.Toasts);
                Assert.DoesNotContain("mutu", phone.State.UserById("1001").Follows);
            }
        }

        [Fact]
        public void PageThroughTheUsersIFollow()
        {
            using (var phone = new Phone())
            {
                var top = phone.Listen("ConcernTop");
                phone.LogIn("velvo", "123456");
                phone.Personal.ToConcernPageCommand.Execute(null);
                // The wait needs the ConcernTop token as well as the cleared progress flag, since
                // the progress flag alone may already be false before the load begins.
                Phone.Until(() => top() == true && !phone.Personal.ConcernProgress, "first page");
                Assert.Equal("/View/ConcernPage.xaml", phone.Page);
                // velvo follows 22 users in the server data: 20 on the first page and 2 on the
                // second, with TotalPage "2".
                Assert.Equal(20, phone.Personal.ConcernList.Count);
                Assert.Equal("lio", phone.Personal.ConcernList[0].Name);
                Assert.Equal("2", phone.Personal.CurrentPage.TotalPage);

                phone.Personal.ToConcernPageNextCommand.Execute(null);
                Phone.Until(() => !phone.Personal.ConcernProgress && phone.Personal.ConcernList.Count == 2, "second page");
                // HasPrev is a string flag; "1" on page 2 says a previous page exists.
                Assert.Equal("1", phone.Personal.CurrentPage.HasPrev);
                phone.Personal.ToConcernPagePrevCommand.Execute(null);
                Phone.Until(() => !phone.Personal.ConcernProgress && phone.Personal.ConcernList.Count == 20, "back to the first");
                phone.Personal.ToConcernPageLastCommand.Execute(null);
                Phone.Until(() => !phone.Personal.ConcernProgress && phone.Personal.ConcernList.Count == 2, "last");
                phone.Personal.ToConcernPageHomeCommand.Execute(null);
                Phone.Until(() => !phone.Personal.ConcernProgress && phone.Personal.ConcernList.Count == 20, "home");
                // The jump command takes the target page number as a string.
                phone.Personal.ToConcernPageJumpCommand.Execute("2");
                Phone.Until(() => !phone.Personal.ConcernProgress && phone.Personal.ConcernList.Count == 2, "jump");
            }
        }

        [Fact]
        public void PageThroughMyFans()
        {
            using (var phone = new Phone())
            {
                var top = phone.Listen("FansTop");
                phone.LogIn("velvo", "123456");
                phone.Personal.ToFansPageCommand.Execute(null);
                Phone.Until(() => top() == true && !phone.Personal.FansProgress, "first page");
                Assert.Equal("/View/FansPage.xaml", phone.Page);
                Assert.Equal(20, phone.Personal.FansList.Count);
                // velvo has 23 fans: 20 on the first page and 3 on the second.
                Assert.Equal("2", phone.Personal.CurrentPage.TotalPage);

                phone.Personal.ToFansPageNextCommand.Execute(null);
                Phone.Until(() => !phone.Personal.FansProgress && phone.Personal.FansList.Count == 3, "second page");
                phone.Personal.ToFansPageHomeCommand.Execute(null);
                Phone.Until(() => !phone.Personal.FansProgress && phone.Personal.FansList.Count == 20, "home");
            }
        }

        [Fact]
        public void AnotherMembersFollowingAndFansPageAsTheirs()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("lio", "abc123");
                // Passing a user id makes the command load that user's list rather than the
                // logged-in user's. Here lio sees velvo's 22 follows and 23 fans, in the same
                // pages as velvo sees them.
                phone.Personal.ToConcernPageCommand.Execute("1001");
                Phone.Until(() => !phone.Personal.ConcernProgress && phone.Personal.ConcernList.Count == 20, "velvo's first page");
                phone.Personal.ToConcernPageNextCommand.Execute(null);
                Phone.Until(() => !phone.Personal.ConcernProgress && phone.Personal.ConcernList.Count == 2, "velvo's second page");

                phone.Personal.ToFansPageCommand.Execute("1001");
                Phone.Until(() => !phone.Personal.FansProgress && phone.Personal.FansList.Count == 20, "velvo's fans");
                phone.Personal.ToFansPageLastCommand.Execute(null);
                Phone.Until(() => !phone.Personal.FansProgress && phone.Personal.FansList.Count == 3, "velvo's last fans page");
            }
        }

        [Fact]
        public void NoFollowingAndNoFans()
        {
            using (var phone = new Phone())
            {
                var noConcern = phone.Listen("NoConcern");
                var noFans = phone.Listen("NoFans");
                // This account follows no one and has no fans, so each list command raises only
                // its empty token.
                phone.LogIn("fan22", "123456");
                phone.Personal.ToConcernPageCommand.Execute(null);
                Phone.Until(() => noConcern() == true, "NoConcern");
                phone.Personal.ToFansPageCommand.Execute(null);
                Phone.Until(() => noFans() == true, "NoFans");
            }
        }
    }
}
