/*
 * Checks the reminder features for a logged-in user against the fake server state each Phone
 * carries. These are the paged replies-to-me list, the mentions list, the empty case for an
 * account with neither, and opening a reminder's thread and floor. They also cover settings that
 * must outlive a restart and the More page. Each test builds its own Phone in a using block, logs
 * in and starts a load through the Favo view model. It then waits with Phone.Until on the progress
 * flag and list count before asserting. See holds the floor-opening steps that two tests share.
 */
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using Microsoft.Phone.Shell;
using VelvoLio.Constans;
using VelvoLio.Model.SubModel;
using VelvoLio.Utility;
using Xunit;

namespace VelvoLio.Tests
{
    public class RemindTests
    {
        /// <summary>MyRemind.see_Click：type "1" 打开被回复的楼，其余打开回复所在的楼</summary>
        private static void See(Phone phone, ReplyListModel model)
        {
            phone.Favo.ThemeId = model.ThreadId;
            // Worked case: the last replies-to-me item has Type "1", so QuotePId is picked;
            // RepliesToMeWithMore shows that value equals the ParentId of the item's own post in
            // the server state.
            phone.Favo.ReplyForum = new PostListModel { Id = model.Type == "1" ? model.QuotePId : model.PostId };
            phone.Favo.ToFloorPageCommand.Execute(null);
            // Row 0 of SubFloorList is the floor itself (OpenAFloorAndLoadMore checks it with
            // Assert.Same), so a count above zero means the floor has arrived.
            Phone.Until(() => !phone.Favo.FloorProgress && phone.Favo.SubFloorList.Count > 0, "the floor");
        }

        [Fact]
        public void RepliesToMeWithMore()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                // The page number is passed as a string; page "1" brings the 20 newest items.
                phone.Favo.ReplyMe("1");
                Phone.Until(() => !phone.Favo.ReplyMeProgress && phone.Favo.ReplyMeList.Count == 20, "first page");
                var newest = phone.Favo.ReplyMeList[0];
                Assert.Equal("0", newest.Type);
                Assert.Equal("mutu", newest.Replyer.NameShow);
                // The replier shown as mutu is user 1003; the portrait is expected as the PhotoUrl
                // prefix joined to that user's stored portrait key.
                Assert.Equal(Parameters.PhotoUrl + phone.State.UserById("1003").Portrait, newest.Replyer.Portrait);
                Assert.Equal("晒晒你的照片", newest.Title);
                Assert.Equal("摄影", newest.FName);
                Assert.Equal("拍得不错", newest.Content);
                // QuoteContent is expected as raw text with the picture token left in, unlike post
                // content, which ContentIsSplitIntoTextLinksPicturesAndUsers shows split into
                // typed items.
                Assert.Equal("最近拍的 #(pic,seedpic1,640,480)", newest.QuoteContent);

                // Each GetMoreReplyMeCmd appends the next page instead of replacing the list: 20,
                // then 40, then 55, so the third page holds 15 items.
                phone.Favo.GetMoreReplyMeCmd.Execute(null);
                Phone.Until(() => !phone.Favo.ReplyMeProgress && phone.Favo.ReplyMeList.Count == 40, "second page");
                phone.Favo.GetMoreReplyMeCmd.Execute(null);
                Phone.Until(() => !phone.Favo.ReplyMeProgress && phone.Favo.ReplyMeList.Count == 55, "last page");
                Assert.Equal("0", phone.Favo.ReplyMePage.HasMore);
                // The last and oldest item is a reply inside a floor; its QuotePId must match its
                // post's ParentId, which is what See relies on to open the right floor.
                var sub = phone.Favo.ReplyMeList.Last();
                Assert.Equal("1", sub.Type);
                Assert.Equal(phone.State.Posts.Single(p => p.Id == sub.PostId).ParentId, sub.QuotePId);
            }
        }

        [Fact]
        public void AtMe()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                // The account has exactly one mention, so the wait is for a count of 1.
                phone.Favo.AtMe("1");
                Phone.Until(() => !phone.Favo.AtMeProgress && phone.Favo.AtMeList.Count == 1, "mentions");
                var mention = phone.Favo.AtMeList[0];
                Assert.Equal("lio", mention.Replyer.NameShow);
                Assert.Equal("@velvo 你好，这是提到你的回复", mention.Content);
                Assert.Equal("长贴：一起来盖楼", mention.Title);
            }
        }

        [Fact]
        public void NoRepliesAndNoMentions()
        {
            using (var phone = new Phone())
            {
                // Both listeners are created before the loads start so neither message can be
                // missed; fan22 has no replies and no mentions, so both loads end by sending true
                // instead of filling the lists.
                var noReplyMe = phone.Listen("NoReplyMe");
                var noAtMe = phone.Listen("NoAtMe");
                phone.LogIn("fan22", "123456");
                phone.Favo.ReplyMe("1");
                phone.Favo.AtMe("1");
                Phone.Until(() => noReplyMe() == true && noAtMe() == true, "NoReplyMe and NoAtMe");
            }
        }

        [Fact]
        public void AReminderOpensItsThreadAndItsFloor()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                phone.Favo.AtMe("1");
                Phone.Until(() => phone.Favo.AtMeList.Count == 1, "mention");
                var mention = phone.Favo.AtMeList[0];

                // MyRemind.theme_Click / Grid_Tap / StackPanel_Tap
                phone.Favo.ToForumDetailPageCommand.Execute(new ThreadListModel { Title = mention.Title, Id = mention.ThreadId });
                // A thread page holds 30 floors; index 2 is floor 3, the post that mentions velvo,
                // and its first content item is the @velvo user item.
                Phone.Until(() => !phone.Favo.ForumDetailProgress && phone.Favo.ForumDetailList.Count == 30, "the thread");
                Assert.Equal("@velvo", phone.Favo.ForumDetailList[2].Content[0].Text);

                // See opens the floor holding the mention, and the assert ties it back to floor 3
                // found above.
                See(phone, mention);
                Assert.Equal("3", phone.Favo.FloorDetail.Floor);

                // The replies list is loaded again from page 1 and paged to the end, because the
                // Type "1" item needed is the last of 55.
                phone.Favo.ReplyMe("1");
                Phone.Until(() => !phone.Favo.ReplyMeProgress && phone.Favo.ReplyMeList.Count == 20, "first page");
                phone.Favo.GetMoreReplyMeCmd.Execute(null);
                Phone.Until(() => !phone.Favo.ReplyMeProgress && phone.Favo.ReplyMeList.Count == 40, "second page");
                phone.Favo.GetMoreReplyMeCmd.Execute(null);
                Phone.Until(() => !phone.Favo.ReplyMeProgress && phone.Favo.ReplyMeList.Count == 55, "sub-post replies");
                // This item is Type "1", so See opens its parent post through QuotePId; that
                // parent is floor 1, which has 12 sub-posts in total.
                See(phone, phone.Favo.ReplyMeList.Last());
                Assert.Equal("1", phone.Favo.FloorDetail.Floor);
                Assert.Equal("12", phone.Favo.FloorPage.TotalCount);
            }
        }

        [Fact]
        public void SettingsSurviveARestartAndClearingTheCacheRestoresDefaults()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                // Waiting for NoBar to become false makes sure GetFavoLikeBar has filled
                // FavLikeBar before the restart, so there is cached data to check and then clear.
                var noBar = phone.Listen("NoBar");
                phone.Favo.GetFavoLikeBar("1");
                Phone.Until(() => noBar() == false, "cache");

                // Set 页的开关与选择器
                StorageSettings.PhotoDisplay.Value = false;
                StorageSettings.ContentPicDisplay.Value = false;
                StorageSettings.ContentFontSize.Value = 2;
                StorageSettings.UploadQuality.Value = 0;
                // Raises Closing as the platform does on exit; the asserts after the restart
                // depend on the new values having been saved at this point.
                PhoneApplicationService.Current.RaiseClosing();

                // 重新启动：设置从隔离存储重新载入
                typeof(IsolatedStorageSettings).GetField("applicationSettings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                Assert.False(StorageSettings.PhotoDisplay.Value);
                Assert.False(StorageSettings.ContentPicDisplay.Value);
                Assert.Equal(2, StorageSettings.ContentFontSize.Value);
                Assert.Equal(0, StorageSettings.UploadQuality.Value);
                Assert.Equal("velvo", StorageSettings.UserCache.Value.UserName);
                // The favourite-forum cache survives too, keyed by 1001, velvo's UID.
                Assert.Equal("windowsphone", StorageSettings.FavLikeBar.Value["1001"][0].Name);

                // Set.TextBlock_Tap 清除缓存
                StorageSettings.FavLikeBar.ForceRefresh();
                StorageSettings.MyProfile.ForceRefresh();
                StorageSettings.OtherPersonData.ForceRefresh();
                Assert.Empty(StorageSettings.FavLikeBar.Value);
                Assert.Empty(StorageSettings.MyProfile.Value);
                Assert.Empty(StorageSettings.OtherPersonData.Value);
                // Clearing the cache empties only the three cached collections; a user setting
                // such as PhotoDisplay keeps its saved value.
                Assert.False(StorageSettings.PhotoDisplay.Value);
            }
        }

        [Fact]
        public void MoreOpensTheFeedbackForumAndAbout()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                // More.FeedBack_Tap, then More.About_Tap
                phone.Favo.ToThemePageCommand.Execute("贴吧意见反馈");
                Phone.Until(() => !phone.Favo.ThemeProgress && phone.Favo.ThemeList.Count == 1, "feedback forum");
                Assert.Equal("意见反馈汇总", phone.Favo.ThemeList[0].Title);
                // About loads no data, so the test navigates straight there and checks the page
                // recorded by Phone.
                GlobalNavigationService.SafelyNavigateTo("/View/About.xaml");
                Assert.Equal("/View/About.xaml", phone.Page);
            }
        }
    }
}
