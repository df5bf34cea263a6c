/*
 * Tests posting through FavoLikeViewModel against a fresh forum server: new threads, duplicates,
 * captcha forums, photo uploads, replies to threads and inside floors, fetching a captcha, and the
 * emoticon list. Helpers build header-only PNG and JPEG streams and open the posting pages the way
 * the app's own pages do before a post is sent. Two tests force the first send to fail with
 * Phone.Fail, to show that the picture still ends up in the post only once. Results are checked
 * both in the view model and in the server's State.
 */
using System.IO;
using System.Linq;
using System.Net;
using VelvoLio.Constans;
using VelvoLio.Model.SubModel;
using VelvoLio.Utility;
using Xunit;

namespace VelvoLio.Tests
{
    public class PostingTests
    {
        /// <summary>只有头的 PNG：宽与高在 IHDR 里</summary>
        private static MemoryStream Png(int width, int height)
        {
            // Width and height are each written as two big-endian bytes, so 640 becomes 0x02, 0x80
            // and 480 becomes 0x01, 0xE0. Values above 65535 would be cut to their low 16 bits.
            var bytes = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52,
                0, 0, (byte)(width >> 8), (byte)width, 0, 0, (byte)(height >> 8), (byte)height, 8, 2, 0, 0, 0, 0, 0, 0, 0 };
            return new MemoryStream(bytes);
        }

        /// <summary>只有头的 JPEG：APP0 段之后是 SOF0 段</summary>
        private static MemoryStream Jpeg(int width, int height)
        {
            // Here the height comes before the width. For 320 by 200 this writes 0x00, 0xC8, then
            // 0x01, 0x40.
            var bytes = new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 16, 0x4A, 0x46, 0x49, 0x46, 0, 1, 1, 0, 0, 1, 0, 1, 0, 0,
                0xFF, 0xC0, 0, 17, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 3, 1, 0x22, 0, 2, 0x11, 1, 3, 0x11, 1, 0xFF, 0xD9 };
            return new MemoryStream(bytes);
        }

        /// <summary>以 velvo 登录并打开吧，如同 ThemePage；再进入发贴页</summary>
        private static void OpenAddThemePage(Phone phone, string forum)
        {
            phone.LogIn("velvo", "123456");
            phone.Favo.ToThemePageCommand.Execute(forum);
            Phone.Until(() => !phone.Favo.ThemeProgress && phone.Favo.CurrentForum.Name == forum, "forum");
            // Both the frame navigation and App.CurrentPage are set, so code that reads either one
            // sees the posting page.
            phone.App.RootFrame.Navigate(new System.Uri("/View/AddThemePage.xaml", System.UriKind.Relative));
            App.CurrentPage = "AddThemePage";
        }

        /// <summary>打开贴子，再进入回贴页，如同 ForumDetailPage.btnReply_Click</summary>
        private static void OpenReplyPage(Phone phone, string title)
        {
            phone.LogIn("velvo", "123456");
            var loaded = phone.Listen("ForumDetailTop");
            // The thread id is looked up by title in the server's State; Single fails if the title
            // is missing or repeated.
            phone.Favo.ToForumDetailPageCommand.Execute(new ThreadListModel { Id = phone.State.Threads.Single(t => t.Title == title).Id, Title = title });
            Phone.Until(() => loaded() == true, "posts");
            // An empty PostListModel as ReplyForum makes the reply target the thread rather than a
            // floor.
            phone.Favo.ReplyForum = new PostListModel();
            GlobalNavigationService.SafelyNavigateTo("/View/ReplyPage.xaml");
        }

        [Fact]
        public void PostANewThread()
        {
            using (var phone = new Phone())
            {
                OpenAddThemePage(phone, "windowsphone");
                // The title and body contain "&", "#" and "%" to check that they reach the server
                // unchanged. The last argument is the captcha answer, empty where none is needed.
                phone.Favo.AddTheme("新贴 & 标题", "内容 #(呵呵) 100%", "1", "");
                Phone.Until(() => phone.Page == "/View/ThemePage.xaml?title=windowsphone", "back to the forum");
                Assert.Contains("发帖成功!", phone.Toasts);

                phone.Favo.GetThemeListHomeCommand.Execute(null);
                Phone.Until(() => !phone.Favo.ThemeProgress && phone.Favo.ThemeList.Any(t => t.Title == "新贴 & 标题"), "reload");
                // The new thread is the first one that is not pinned.
                Assert.Equal("新贴 & 标题", phone.Favo.ThemeList.First(t => t.IsTop == "0").Title);
                var thread = phone.State.Threads.Single(t => t.Title == "新贴 & 标题");
                Assert.Equal("内容 #(呵呵) 100%", phone.State.Posts.Single(p => p.Tid == thread.Id).Text);

                phone.Favo.AddTheme("新贴 & 标题", "内容 #(呵呵) 100%", "1", "");
                // Sending the same post again gives the duplicate-post message box, not a toast.
                Phone.Until(() => phone.Messages.Contains("重复发帖"), "11");
            }
        }

        [Fact]
        public void PostingInACaptchaForumNeedsTheRightCode()
        {
            using (var phone = new Phone())
            {
                var needVCode = phone.Listen("AddThemeNeedVCode");
                OpenAddThemePage(phone, "摄影");
                phone.Favo.AddTheme("夜景", "拍的夜景", "1", "");
                Phone.Until(() => needVCode() == true, "AddThemeNeedVCode");
                // The captcha image address ends with the same md5 that the view model keeps for
                // the answer.
                Assert.EndsWith("vcode_md5=" + phone.Favo.VCodeMD5, phone.Favo.VCodeUrl);

                string first = phone.Favo.VCodeMD5;
                phone.Favo.AddTheme("夜景", "拍的夜景", "1", "nope");
                // A wrong answer both shows an error and fetches a new captcha, so the wait needs
                // the md5 to change. The correct answer is then looked up for the new md5.
                Phone.Until(() => phone.Messages.Contains("验证码错误") && phone.Favo.VCodeMD5 != first, "6");

                phone.Favo.AddTheme("夜景", "拍的夜景", "1", phone.State.Captchas[phone.Favo.VCodeMD5]);
                Phone.Until(() => phone.Toasts.Contains("发帖成功!"), "posted");
                Assert.Contains(phone.State.Threads, t => t.Title == "夜景");
            }
        }

        [Fact]
        public void PostANewThreadWithAPhoto()
        {
            using (var phone = new Phone())
            {
                var uploaded = phone.Listen("ThemeUploadSuccess");
                OpenAddThemePage(phone, "windowsphone");
                // The second argument picks the thread-upload path, whose token is
                // ThemeUploadSuccess; false in ReplyWithAPhoto gives ForumUploadSuccess. Width and
                // height come back as strings read from the image header.
                phone.Favo.UploadPhoto(Png(640, 480), true);
                Phone.Until(() => uploaded() == true, "ThemeUploadSuccess");
                Assert.Equal("640", phone.Favo.UploadInfo.Width);
                Assert.Equal("480", phone.Favo.UploadInfo.Height);

                // 第一次发贴连不上，重试时图片仍只附加一次
                Phone.Fail(RequestURL.AddTheme, 1);
                phone.Favo.AddTheme("有图", "看图", "1", "");
                Phone.Until(() => phone.Toasts.Contains("发帖成功!"), "posted");
                var thread = phone.State.Threads.Single(t => t.Title == "有图");
                phone.Favo.ToForumDetailPageCommand.Execute(new ThreadListModel { Id = thread.Id, Title = "有图" });
                Phone.Until(() => !phone.Favo.ForumDetailProgress && phone.Favo.ForumDetailList.Count == 1, "the thread");
                // Content entries of Type "3" carry the picture. Single proves that the retry
                // after the forced failure attached it only once, and Src is the uploaded PicId.
                var picture = phone.Favo.ForumDetailList[0].Content.Single(c => c.Type == "3");
                Assert.Equal(phone.Favo.UploadInfo.PicId, picture.Src);

                // ForumDetailPage 的大图：23 字节的头，然后是图片
                using (var stream = WebHelper.GetStream("http://c.tieba.baidu.com/c/p/img?src=" + picture.Src + "&size=640").Result)
                {
                    byte[] header = new byte[23];
                    stream.Read(header, 0, 23);
                    Assert.Equal("app:tiebaclient;type:0;", header.ToStringByUTF8Format());
                    // ToArray returns the whole buffer whatever the stream position, so the first
                    // 23 bytes are skipped again before comparing with the uploaded PNG.
                    Assert.Equal(Png(640, 480).ToArray(), ((MemoryStream)stream).ToArray().Skip(23));
                }
            }
        }

        [Fact]
        public void ReplyToAThread()
        {
            using (var phone = new Phone())
            {
                OpenReplyPage(phone, "省电小技巧");
                // The arguments are the text, the captcha answer, the floor number and floor id
                // (empty for a plain reply), and "0". After a reply the post list reloads, so the
                // new post shows up as floor "2".
                phone.Favo.Reply("说得对", "", "", "", "0");
                Phone.Until(() => !phone.Favo.ForumDetailProgress && phone.Favo.ForumDetailList.Count == 2, "the new post");
                Assert.Contains("回复成功", phone.Toasts);
                // StartsWith is used because the detail page address has a query part.
                Assert.StartsWith("/View/ForumDetailPage.xaml", phone.Page);
                Assert.Equal("2", phone.Favo.ForumDetailList[1].Floor);
                Assert.Equal("说得对", phone.Favo.ForumDetailList[1].Content.Single().Text);
            }
        }

        [Fact]
        public void ReplyWithAPhoto()
        {
            using (var phone = new Phone())
            {
                var uploaded = phone.Listen("ForumUploadSuccess");
                OpenReplyPage(phone, "省电小技巧");
                phone.Favo.UploadPhoto(Jpeg(320, 200), false);
                Phone.Until(() => uploaded() == true, "ForumUploadSuccess");
                Assert.Equal("320", phone.Favo.UploadInfo.Width);
                Assert.Equal("200", phone.Favo.UploadInfo.Height);

                Phone.Fail(RequestURL.Reply, 1);
                phone.Favo.Reply("配图", "", "", "", "0");
                Phone.Until(() => !phone.Favo.ForumDetailProgress && phone.Favo.ForumDetailList.Count == 2, "the new post");
                // The retried reply holds the text ("0") followed by exactly one picture ("3").
                Assert.Equal(new[] { "0", "3" }, phone.Favo.ForumDetailList[1].Content.Select(c => c.Type));
            }
        }

        [Fact]
        public void ReplyInACaptchaForumAsksForTheCode()
        {
            using (var phone = new Phone())
            {
                var replyNeedVCode = phone.Listen("ReplyNeedVCode");
                var floorNeedVCode = phone.Listen("FloorNeedVCode");
                OpenReplyPage(phone, "晒晒你的照片");
                phone.Favo.Reply("好看", "", "", "", "0");
                Phone.Until(() => replyNeedVCode() == true, "ReplyNeedVCode");
                var floor = phone.Favo.ForumDetailList[0];
                // Passing the first post's floor number and id turns this into a reply inside that
                // floor, which raises FloorNeedVCode instead of ReplyNeedVCode.
                phone.Favo.Reply("好看", "", floor.Floor, floor.Id, "0");
                Phone.Until(() => floorNeedVCode() == true, "FloorNeedVCode");

                // The answer is looked up by the md5 current at this point, after both earlier
                // prompts.
                phone.Favo.Reply("好看", phone.State.Captchas[phone.Favo.VCodeMD5], "", "", "0");
                Phone.Until(() => !phone.Favo.ForumDetailProgress && phone.Favo.ForumDetailList.Count == 3, "the new post");
            }
        }

        [Fact]
        public void ReplyInsideAFloor()
        {
            using (var phone = new Phone())
            {
                var success = phone.Listen("FloorReplySuccess");
                OpenReplyPage(phone, "长贴：一起来盖楼");
                phone.Favo.ReplyForum = phone.Favo.ForumDetailList[0];
                phone.Favo.ToFloorPageCommand.Execute(null);
                // ToFloorPageCommand loads the posts inside the floor chosen as ReplyForum; this
                // floor starts with 11.
                Phone.Until(() => !phone.Favo.FloorProgress && phone.Favo.SubFloorList.Count == 11, "the floor");

                var floor = phone.Favo.ReplyForum;
                phone.Favo.Reply("回复@lio :同意", "", floor.Floor, floor.Id, "0");
                Phone.Until(() => success() == true && !phone.Favo.FloorProgress && phone.Favo.SubFloorList.Count == 14, "the next page");
                // The reply text can come back split into several content parts, so the parts are
                // joined before comparing.
                Assert.Equal("回复@lio :同意", string.Concat(phone.Favo.SubFloorList[13].Content.Select(c => c.Text)));
                // The server stores the new post with the floor's post id as its ParentId.
                Assert.Equal(floor.Id, phone.State.Posts.Last().ParentId);
            }
        }

        [Fact]
        public void GetANewCaptcha()
        {
            using (var phone = new Phone())
            {
                phone.LogIn("velvo", "123456");
                // The captcha's md5 must appear as a key in the server's answers and at the end of
                // the image address.
                phone.Favo.GetVCode("1");
                Phone.Until(() => phone.Favo.VCodeMD5 != null, "captcha");
                Assert.True(phone.State.Captchas.ContainsKey(phone.Favo.VCodeMD5));
                Assert.EndsWith("vcode_md5=" + phone.Favo.VCodeMD5, phone.Favo.VCodeUrl);
            }
        }

        [Fact]
        public void EmoticonsAreListedOnce()
        {
            using (var phone = new Phone())
            {
                // No login is needed. Calling AddFace twice must not duplicate entries, so
                // FaceList ends up with exactly as many entries as GetFace returns.
                phone.Favo.AddFace();
                phone.Favo.AddFace();
                Assert.Equal(phone.Favo.GetFace().Count, phone.Favo.FaceList.Count);
                Assert.Equal("/Images/expression/image_emoticon@2x.png", phone.Favo.FaceList[0].Src);
                Assert.Equal("呵呵", phone.Favo.FaceList[0].Describe);
            }
        }
    }
}
