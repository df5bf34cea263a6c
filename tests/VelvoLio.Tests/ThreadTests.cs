/*
 * Reads threads through the Favo view model against the fake server's threads and posts. It opens
 * a thread from the forum list, pages forward and back, and filters to the starter's posts. It
 * also opens hot threads and floors with their sub-posts, tries the ding action, and checks how
 * post content is split into typed items. Read logs in and opens a thread by title, and Open opens
 * one by id. Floors lists the floor numbers now loaded. Paging uses 长贴：一起来盖楼, whose 65 floors are
 * the starter's post plus 64 replies.
 */
using System.Linq;
using System.Net;
using VelvoLio.Model.SubModel;
using Xunit;

namespace VelvoLio.Tests
{
    public class ThreadTests
    {
        /// <summary>登录，打开标题为 title 的贴子（如同点了贴子列表中的一行）</summary>
        private static void Read(Phone phone, string title)
        {
            phone.LogIn("velvo", "123456");
            Open(phone, phone.State.Threads.Single(t => t.Title == title).Id);
        }

        private static void Open(Phone phone, string id)
        {
            // The listener is created before the command so ForumDetailTop can't be missed, and
            // the ThemeId check ties the wait to this id when Open is called several times in one
            // test.
            var loaded = phone.Listen("ForumDetailTop");
            phone.Favo.ToForumDetailPageCommand.Execute(new ThreadListModel { Id = id, Title = "" });
            Phone.Until(() => loaded() == true && phone.Favo.ThemeId == id, "posts");
        }

        private static string[] Floors(Phone phone)
        {
            return phone.Favo.ForumDetailList.Select(p => p.Floor).ToArray();
        }

        [Fact]
        public void ReadAThread()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                // The forum list pages by 20: page 1 has 20 threads and the next-page command
                // replaces them with the remaining 3, so the count drops instead of growing.
                phone.Favo.ToThemePageCommand.Execute("windowsphone");
                Phone.Until(() => !phone.Favo.ThemeProgress && phone.Favo.ThemeList.Count == 20, "thread list");
                phone.Favo.GetThemeListNextCommand.Execute(null);
                Phone.Until(() => !phone.Favo.ThemeProgress && phone.Favo.ThemeList.Count == 3, "page 2");
                var loaded = phone.Listen("ForumDetailTop");
                phone.Favo.ToForumDetailPageCommand.Execute(phone.Favo.ThemeList.Single(t => t.Title == "长贴：一起来盖楼"));
                Phone.Until(() => loaded() == true, "posts");
                // The title travels in the page URI, URL-encoded.
                Assert.Equal("/View/ForumDetailPage.xaml?Title=" + WebUtility.UrlEncode("长贴：一起来盖楼"), phone.Page);
                Assert.Equal(Enumerable.Range(1, 30).Select(i => i.ToString()), Floors(phone));
                // ReplyNum counts replies, one less than the 65 floors.
                Assert.Equal("64", phone.Favo.ReplyNum);
                Assert.Equal("windowsphone", phone.Favo.CurrentForum.Name);
                var first = phone.Favo.ForumDetailList[0];
                Assert.Equal("velvo", first.Author.NameShow);
                Assert.Equal("http://tb.himg.baidu.com/sys/portraitn/item/" + phone.State.UserById("1001").Portrait, first.Author.Portrait);
                Assert.Equal("这是一个长贴，大家随便回复", first.Content.Single().Text);
            }
        }

        [Fact]
        public void AnUnknownThreadShowsItsMessageAndGoesBack()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                phone.Favo.ToForumDetailPageCommand.Execute(new ThreadListModel { Id = "999999", Title = "没有" });
                Phone.Until(() => phone.Messages.Contains("该贴已被删除"), "message");
                Phone.Until(() => phone.Page == "/View/MainPage.xaml", "back");
            }
        }

        [Fact]
        public void PageThroughAThread()
        {
            using (var phone = new Phone())
            {
                var hasPre = phone.Listen("ForumHasPre");
                Read(phone, "长贴：一起来盖楼");
                phone.Favo.GetForumDetailNextPageCommand.Execute(null);
                // The next page is appended, 30 + 30 = 60 floors, and ForumHasPre becomes true.
                Phone.Until(() => !phone.Favo.ForumDetailProgress && phone.Favo.ForumDetailList.Count == 60, "floors 31-60");
                Assert.True(hasPre());
                Assert.Equal("1", phone.Favo.CurrentForumDetailPage.HasMore);

                // 满 60 楼后清空，只留新的一页
                phone.Favo.GetForumDetailNextPageCommand.Execute(null);
                // Floors now returns only 61 to 65, so the list started fresh; HasMore is "0"
                // because 65 is the last floor.
                Phone.Until(() => !phone.Favo.ForumDetailProgress && phone.Favo.ForumDetailList.Count == 5, "floors 61-65");
                Assert.Equal(new[] { "61", "62", "63", "64", "65" }, Floors(phone));
                Assert.Equal("0", phone.Favo.CurrentForumDetailPage.HasMore);

                phone.Favo.GetForumDetailPrevPageCommand.Execute(null);
                // The previous page, floors 31 to 60, is added after the five floors already
                // loaded, giving 35 entries; from index 5 on they are floors 31 to 60 in order.
                Phone.Until(() => !phone.Favo.ForumDetailProgress && phone.Favo.ForumDetailList.Count == 35, "floors 31-60");
                Assert.Equal(Enumerable.Range(31, 30).Select(i => i.ToString()), Floors(phone).Skip(5));
                Assert.True(hasPre());
            }
        }

        [Fact]
        public void OnlyTheStartersPostsThenAllAgain()
        {
            using (var phone = new Phone())
            {
                var onlyLz = phone.Listen("OnlyLZ");
                Read(phone, "长贴：一起来盖楼");
                phone.Favo.GetForumDetailForLZPageCommand.Execute(null);
                // OnlyLZ turns false while the starter filter is on and true once it is off; with
                // the filter on the list holds the starter's 23 posts.
                Phone.Until(() => onlyLz() == false && !phone.Favo.ForumDetailProgress, "only the starter");
                Assert.All(phone.Favo.ForumDetailList, p => Assert.Equal("velvo", p.Author.NameShow));
                Assert.Equal(23, phone.Favo.ForumDetailList.Count);

                phone.Favo.GetForumDetailForAllPageCommand.Execute(null);
                Phone.Until(() => onlyLz() == true && !phone.Favo.ForumDetailProgress, "all");
                Assert.Equal(Enumerable.Range(1, 30).Select(i => i.ToString()), Floors(phone));
            }
        }

        [Fact]
        public void OpenAHotThread()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                // GetHot returns a task, so the test waits for it to complete instead of on a
                // progress flag.
                var hotLoad = phone.Favo.GetHot();
                Phone.Until(() => hotLoad.IsCompleted, "hot list");
                var hot = phone.Favo.HotList.First(h => h.Title == "省电小技巧");
                phone.Favo.ToHotForumDetailPageCommand.Execute(hot);
                Phone.Until(() => !phone.Favo.ForumDetailProgress && phone.Favo.ForumDetailList.Count == 1, "posts");
                // Opening a hot item uses its FId as the thread id, so ThemeId is compared with
                // it.
                Assert.Equal(hot.FId, phone.Favo.ThemeId);
                Assert.Equal("关掉不用的后台任务", phone.Favo.ForumDetailList[0].Content.Single().Text);
            }
        }

        [Fact]
        public void OpenAFloorAndLoadMore()
        {
            using (var phone = new Phone())
            {
                Read(phone, "长贴：一起来盖楼");
                // ToFloorPageCommand opens the post in ReplyForum; floor 1 has 12 sub-posts, and
                // the first load shows the floor and 10 of them, 11 rows.
                phone.Favo.ReplyForum = phone.Favo.ForumDetailList[0];
                phone.Favo.ToFloorPageCommand.Execute(null);
                Phone.Until(() => !phone.Favo.FloorProgress && phone.Favo.SubFloorList.Count == 11, "floor and 10 sub-posts");
                Assert.Equal("/View/FloorPage.xaml", phone.Page);
                Assert.Same(phone.Favo.FloorDetail, phone.Favo.SubFloorList[0]);
                Assert.Equal("1", phone.Favo.FloorDetail.Floor);
                Assert.Equal("12", phone.Favo.FloorPage.TotalCount);
                Assert.Equal("楼中楼回复 1", phone.Favo.SubFloorList[1].Content.Single().Text);
                // Sub-posts are expected to carry no portrait.
                Assert.All(phone.Favo.SubFloorList.Skip(1), p => Assert.True(string.IsNullOrEmpty(p.Author.Portrait)));

                // Load more appends the remaining 2 of 12, giving 11 + 2 = 13 rows with sub-post
                // 12 at index 12.
                phone.Favo.GetFloorMoreCommand.Execute(null);
                Phone.Until(() => !phone.Favo.FloorProgress && phone.Favo.SubFloorList.Count == 13, "the rest");
                Assert.Equal("楼中楼回复 12", phone.Favo.SubFloorList[12].Content.Single().Text);
            }
        }

        [Fact]
        public void LoadMoreFetchesTheLastSubPostWhenOneIsLeft()
        {
            using (var phone = new Phone())
            {
                Read(phone, "长贴：一起来盖楼");
                // Removing sub-post 12 on the server leaves 11, so after the first 10 exactly one
                // is left; load more must still fetch it, giving 12 rows.
                phone.State.Posts.Remove(phone.State.Posts.Single(p => p.Text == "楼中楼回复 12"));
                phone.Favo.ReplyForum = phone.Favo.ForumDetailList[0];
                phone.Favo.ToFloorPageCommand.Execute(null);
                Phone.Until(() => !phone.Favo.FloorProgress && phone.Favo.SubFloorList.Count == 11, "floor and 10 sub-posts");
                Assert.Equal("11", phone.Favo.FloorPage.TotalCount);

                phone.Favo.GetFloorMoreCommand.Execute(null);
                Phone.Until(() => !phone.Favo.FloorProgress && phone.Favo.SubFloorList.Count == 12, "the last one");
                Assert.Equal("楼中楼回复 11", phone.Favo.SubFloorList[11].Content.Single().Text);
            }
        }

        [Fact]
        public void DingOnceOnly()
        {
            using (var phone = new Phone())
            {
                // The first Ding succeeds without a message and sends true under IsDing; a second
                // on the same thread is refused with a message.
                var ding = phone.Listen("IsDing");
                Read(phone, "省电小技巧");
                phone.Favo.Ding();
                Phone.Until(() => ding() == true, "ding");
                Assert.Empty(phone.Messages);
                phone.Favo.Ding();
                Phone.Until(() => phone.Messages.Contains("您已经顶过这个贴子了"), "14");
            }
        }

        [Fact]
        public void ContentIsSplitIntoTextLinksPicturesAndUsers()
        {
            using (var phone = new Phone())
            {
                Read(phone, "长贴：一起来盖楼");
                // Content item types seen here: "4" is a user mention carrying Uid, "0" text, "1"
                // a link, "3" a picture carrying Src; an emoticon token such as #(呵呵) stays inside
                // the text item.
                var mention = phone.Favo.ForumDetailList[2].Content;
                Assert.Equal(new[] { "4", "0" }, mention.Select(c => c.Type));
                Assert.Equal("1001", mention[0].Uid);
                Assert.Equal("@velvo", mention[0].Text);

                Open(phone, phone.State.Threads.Single(t => t.Title == "【公告】本吧吧规").Id);
                var link = phone.Favo.ForumDetailList[0].Content;
                Assert.Equal(new[] { "0", "1" }, link.Select(c => c.Type));
                Assert.Equal("http://example.com/rules", link[1].Text);

                Open(phone, phone.State.Threads.Single(t => t.Title == "推荐几个好用的应用").Id);
                Assert.Equal("大家推荐一下 #(呵呵)", phone.Favo.ForumDetailList[0].Content.Single().Text);

                Open(phone, phone.State.Threads.Single(t => t.Title == "晒晒你的照片").Id);
                Assert.Equal(new[] { "0", "3" }, phone.Favo.ForumDetailList[0].Content.Select(c => c.Type));
                Assert.Equal("seedpic1", phone.Favo.ForumDetailList[0].Content[1].Src);
            }
        }
    }
}
