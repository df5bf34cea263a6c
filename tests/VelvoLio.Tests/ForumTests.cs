/*
 * Tests the forum side of FavoLikeViewModel against a fresh forum server for each test: loading
 * liked and own forums, deleting one, opening and paging a forum, filtering threads by class,
 * switching forums, liking and unliking, and the hot list. Every load finishes asynchronously.
 * Each test logs in through Phone, starts a command or method, then polls with Phone.Until until
 * the view model's lists or a Messenger token show the result. Assertions compare the view model
 * both with what the app cached in StorageSettings and with the server's State.
 */
using System.Linq;
using VelvoLio.Utility;
using Xunit;

namespace VelvoLio.Tests
{
    public class ForumTests
    {
        /// <summary>
        /// Waits on the forum name as well as the progress flag, so a progress flag that is still
        /// false before the request starts cannot end the wait early.
        /// </summary>
        private static void Open(Phone phone, string name)
        {
            phone.Favo.ToThemePageCommand.Execute(name);
            Phone.Until(() => !phone.Favo.ThemeProgress && phone.Favo.CurrentForum.Name == name, "forum " + name);
        }

        private static void WaitForPage(Phone phone, string number)
        {
            // CurrentPage.CurrentPage is a string, so page numbers are compared as "1" or "2", not
            // as integers.
            Phone.Until(() => !phone.Favo.ThemeProgress && phone.Favo.CurrentPage.CurrentPage == number, "page " + number);
        }

        [Fact]
        public void MyLikedForumsAndMyForums()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                // Listen must be called before the load so the NoBar message is not missed; the
                // listener stays null until a message arrives, so waiting for false needs an
                // explicit false, not just silence.
                var noBar = phone.Listen("NoBar");
                phone.Favo.GetFavoLikeBar("1");
                Phone.Until(() => noBar() == false, "NoBar");
                Assert.Equal(new[] { "windowsphone", "摄影" }, phone.Favo.FavoLikeBarList.Select(f => f.Name));
                // The app also caches the liked list in StorageSettings, keyed by the logged-in
                // user's id, which is "1001" for velvo.
                Assert.Equal(new[] { "windowsphone", "摄影" }, StorageSettings.FavLikeBar.Value["1001"].Select(f => f.Name));
                // 等级随发贴数增长：velvo 在 windowsphone 发贴多
                Assert.Equal("1级", phone.Favo.FavoLikeBarList[1].LevelId);
                Assert.Equal("7级", phone.Favo.FavoLikeBarList[0].LevelId);
            }
        }

        [Fact]
        public void ForumsPostedInButNotLikedAreMineButNoneIsLiked()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("mutu", "qwerty");
                var noBar = phone.Listen("NoBar");
                phone.Favo.GetFavoLikeBar("1");
                // For this account the token arrives as true, the liked list stays empty, and
                // MyBarList still holds two entries with FavoType "2". So MyBarList can be filled
                // while no forum is liked.
                Phone.Until(() => noBar() == true, "NoBar");
                Assert.Empty(phone.Favo.FavoLikeBarList);
                Assert.Equal(new[] { "2", "2" }, phone.Favo.MyBarList.Select(f => f.FavoType));
            }
        }

        [Fact]
        public void DeleteOneOfMyForums()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                phone.Favo.GetFavoLikeBar("1");
                // This test registers no listener, so it waits on the list count itself.
                Phone.Until(() => phone.Favo.MyBarList.Count == 2, "my forums");
                var forum = phone.Favo.MyBarList[1];
                // DeleteForum takes the id, name and FavoType of the chosen entry; the list is
                // then reloaded, so the wait is for its count to fall from 2 to 1.
                phone.Favo.DeleteForum(forum.Id, forum.Name, forum.FavoType);
                Phone.Until(() => phone.Favo.MyBarList.Count == 1, "reload");
                Assert.Contains("删除成功", phone.Toasts);
                // The remaining entry is windowsphone, so the deleted entry at index 1 was the
                // other forum.
                Assert.Equal("windowsphone", phone.Favo.MyBarList[0].Name);
            }
        }

        [Fact]
        public void OpenAForumListsItsFirstPagePinnedFirst()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                var isLike = phone.Listen("IsLikeBar");
                Open(phone, "windowsphone");
                // The page address carries the forum name in its title query value.
                Assert.Equal("/View/ThemePage.xaml?title=windowsphone", phone.Page);
                // The first page holds 20 threads, with the pinned one (IsTop "1") ahead of
                // ordinary ones. The second page holds 3 more, as PageThroughAForum shows.
                Assert.Equal(20, phone.Favo.ThemeList.Count);
                Assert.Equal("【公告】本吧吧规", phone.Favo.ThemeList[0].Title);
                Assert.Equal("1", phone.Favo.ThemeList[0].IsTop);
                Assert.Equal("日常讨论 19", phone.Favo.ThemeList[1].Title);
                Assert.Equal("2", phone.Favo.CurrentPage.TotalPage);
                // The Tbs token the view model keeps must equal the one the server issued to user
                // 1001.
                Assert.Equal(phone.State.UserById("1001").Tbs, phone.Favo.Tbs);
                Assert.Equal(3, phone.Favo.GoodClassifyList.Count);
                Assert.True(isLike());
            }
        }

        [Fact]
        public void UnknownAndUnsupportedForums()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                var noTheme = phone.Listen("NoTheme");
                var noSupport = phone.Listen("NoSupport");
                // A name the server does not know raises NoTheme, while the second name raises
                // NoSupport instead. Each wait needs its own token.
                phone.Favo.ToThemePageCommand.Execute("没有这个吧");
                Phone.Until(() => noTheme() == true, "NoTheme");
                phone.Favo.ToThemePageCommand.Execute("封存");
                Phone.Until(() => noSupport() == true, "NoSupport");
            }
        }

        [Fact]
        public void PageThroughAForum()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                var hasPre = phone.Listen("ThemeHasPre");
                Open(phone, "windowsphone");
                // From page 2 the ThemeHasPre listener holds true and HasMore is "0", marking the
                // last page. After going back to page 1 the same listener holds the latest value,
                // false.
                phone.Favo.GetThemeListNextCommand.Execute(null);
                WaitForPage(phone, "2");
                Assert.Equal(3, phone.Favo.ThemeList.Count);
                Assert.True(hasPre());
                Assert.Equal("0", phone.Favo.CurrentPage.HasMore);

                phone.Favo.GetThemeListPrevCommand.Execute(null);
                WaitForPage(phone, "1");
                Assert.False(hasPre());
                phone.Favo.GetThemeListLastCommand.Execute(null);
                WaitForPage(phone, "2");
                phone.Favo.GetThemeListHomeCommand.Execute(null);
                WaitForPage(phone, "1");
                // GetThemePage jumps straight to a page by forum name and page number, without the
                // next, previous, last or home commands.
                phone.Favo.GetThemePage("windowsphone", "2");
                WaitForPage(phone, "2");
            }
        }

        [Fact]
        public void FilterGoodThreadsByClass()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                Open(phone, "windowsphone");
                // FilterList is asserted right after the call with no wait, so it is built
                // synchronously: two fixed leading entries, then the forum's three class names.
                phone.Favo.GetFilterList();
                Assert.Equal(new[] { "全部", "精品区", "应用", "技巧", "讨论" }, phone.Favo.FilterList.Select(f => f.ClassName));

                // Setting CurrentFilter alone loads nothing; the home command reloads page 1 under
                // the chosen filter. In this forum entry 1 gives 3 threads and entry 2 gives 1.
                phone.Favo.CurrentFilter = phone.Favo.FilterList[1];
                phone.Favo.GetThemeListHomeCommand.Execute(null);
                Phone.Until(() => !phone.Favo.ThemeProgress && phone.Favo.ThemeList.Count == 3, "good threads");

                phone.Favo.CurrentFilter = phone.Favo.FilterList[2];
                phone.Favo.GetThemeListHomeCommand.Execute(null);
                Phone.Until(() => !phone.Favo.ThemeProgress && phone.Favo.ThemeList.Count == 1, "one class");
                Assert.Equal("推荐几个好用的应用", phone.Favo.ThemeList[0].Title);

                // The listener is registered just before the empty class is chosen, so only the
                // reply to that filter can satisfy the wait.
                var noTheme1 = phone.Listen("NoTheme1");
                phone.Favo.CurrentFilter = phone.Favo.FilterList[4];
                phone.Favo.GetThemeListHomeCommand.Execute(null);
                Phone.Until(() => noTheme1() == true, "NoTheme1");
            }
        }

        [Fact]
        public void EmptyFiltersPickTheirPrompt()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                Open(phone, "贴吧意见反馈");
                var noTheme2 = phone.Listen("NoTheme2");
                phone.Favo.GetFilterList();
                // In this forum the filter at index 1 has no threads. The prompt token is
                // NoTheme2, unlike NoTheme1, which a class filter raises in
                // FilterGoodThreadsByClass.
                phone.Favo.CurrentFilter = phone.Favo.FilterList[1];
                phone.Favo.GetThemeListHomeCommand.Execute(null);
                Phone.Until(() => noTheme2() == true, "NoTheme2");
            }
        }

        [Fact]
        public void SwitchForumFromInsideAForum()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                Open(phone, "windowsphone");
                // The in-forum command swaps CurrentForum and ThemeList but does not navigate:
                // Page still shows the windowsphone address. Single also asserts that the other
                // forum has exactly one thread.
                phone.Favo.ToThemePageInThemeCommand.Execute("贴吧意见反馈");
                Phone.Until(() => !phone.Favo.ThemeProgress && phone.Favo.CurrentForum.Name == "贴吧意见反馈", "other forum");
                Assert.Equal("意见反馈汇总", phone.Favo.ThemeList.Single().Title);
                Assert.Equal("/View/ThemePage.xaml?title=windowsphone", phone.Page);
            }
        }

        [Fact]
        public void LikeAndUnlikeTheForum()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                var isLike = phone.Listen("IsLikeBar");
                Open(phone, "贴吧意见反馈");
                Assert.False(isLike());

                // After a like, the liked-forums list is reloaded, so the wait is on that list.
                // Success shows as a toast, but a repeated like shows a message box.
                phone.Favo.LikeBar();
                Phone.Until(() => phone.Favo.FavoLikeBarList.Any(f => f.Name == "贴吧意见反馈"), "liked forums reload");
                Assert.True(isLike());
                Assert.Contains("喜欢该吧成功", phone.Toasts);
                phone.Favo.LikeBar();
                Phone.Until(() => phone.Messages.Contains("您已经喜欢过本吧了"), "22");

                // Unliking twice mirrors liking twice: the second call gives a message box, not a
                // toast.
                phone.Favo.UnLikeBar();
                Phone.Until(() => isLike() == false && !phone.Favo.FavoLikeBarList.Any(f => f.Name == "贴吧意见反馈"), "unliked");
                Assert.Contains("取消喜欢该吧成功", phone.Toasts);
                phone.Favo.UnLikeBar();
                Phone.Until(() => phone.Messages.Contains("您还没有喜欢本吧"), "23");
            }
        }

        [Fact]
        public void HotThreadsMostRepliedFirst()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                // GetHot returns a task, so the test waits on its completion instead of a token.
                var hotLoad = phone.Favo.GetHot();
                Phone.Until(() => hotLoad.IsCompleted, "hot list");
                var first = phone.Favo.HotList[0];
                Assert.Equal("长贴：一起来盖楼", first.Title);
                // FId carries the thread's id in the server's State, and FName carries the forum
                // name.
                Assert.Equal(phone.State.Threads.Single(t => t.Title == first.Title).Id, first.FId);
                Assert.Equal("windowsphone", first.FName);
                // The hot list is also cached in StorageSettings with the same number of entries.
                Assert.Equal(phone.Favo.HotList.Count, StorageSettings.Hot.Value.Count);
            }
        }
    }
}
