// 论坛服务替身（stand-in）：读贴、楼中楼、顶贴、图片。
using System.Text;
using System.Text.RegularExpressions;

namespace ForumServer;

public static class Threads
{
    // 图片标记 #(pic,id,宽,高)、链接、@用户名
    private static readonly Regex Markup = new Regex(@"#\(pic,([^,)]+),(\d+),(\d+)\)|https?://[^\s#]+|@([^\s@:：,，]+)");

    public static void Map(Api api)
    {
        var state = api.State;

        // 贴子内容：每页 30 楼；pid 之后（back "0"）或之前（back "1"）；lz 为 "1" 只看楼主
        api.Post("/c/f/pb/page", call =>
        {
            var thread = state.ThreadById(call["kz"]);
            if (thread == null)
                return Api.Error("4", "该贴已被删除");
            var floors = state.Posts.Where(p => p.Tid == thread.Id && p.ParentId == null
                    && (call["lz"] != "1" || p.AuthorId == thread.AuthorId))
                .OrderBy(p => p.Floor).ToList();
            int at = floors.FindIndex(p => p.Id == call["pid"]);
            int start = at < 0 ? 0 : call["back"] == "1" ? Math.Max(0, at - 30) : at + 1;
            int end = at >= 0 && call["back"] == "1" ? at : Math.Min(floors.Count, start + 30);
            var bar = state.BarById(thread.Fid);
            return new
            {
                error_code = "0",
                user = new { id = call.User.Id, name = call.User.Name },
                forum = Forum(call.User, bar),
                thread = new
                {
                    id = thread.Id,
                    title = thread.Title,
                    reply_num = state.Posts.Count(p => p.Tid == thread.Id && p.ParentId == null) - 1,
                    author = Author(state.UserById(thread.AuthorId)),
                },
                post_list = floors.Skip(start).Take(end - start).Select(p => Post(state, p, true)).ToArray(),
                page = new
                {
                    page_size = 30,
                    current_page = start / 30 + 1,
                    total_page = Math.Max(1, (floors.Count + 29) / 30),
                    total_count = floors.Count,
                    has_more = end < floors.Count ? "1" : "0",
                    has_prev = start > 0 ? "1" : "0",
                },
                anti = new { tbs = call.User.Tbs },
            };
        });

        // 楼中楼：楼层本身与它的回复，每页 10 个；回复的作者不带头像
        api.Post("/c/f/pb/floor", call =>
        {
            var thread = state.ThreadById(call["kz"]);
            var floor = state.Posts.FirstOrDefault(p => p.Id == call["pid"] && p.ParentId == null && p.Tid == call["kz"]);
            if (thread == null || floor == null)
                return Api.Error("4", "该楼层已被删除");
            var subs = state.Posts.Where(p => p.ParentId == floor.Id).OrderBy(p => p.Time).ToList();
            var page = Forums.Page(subs.Count, 10, call["pn"]);
            return new
            {
                error_code = "0",
                forum = Forum(call.User, state.BarById(thread.Fid)),
                thread = new { id = thread.Id, title = thread.Title },
                post = Post(state, floor, true),
                subpost_list = subs.Skip((page.Number - 1) * 10).Take(10).Select(p => Post(state, p, false)).ToArray(),
                anti = new { tbs = call.User.Tbs },
                page = page.Reply,
            };
        });

        // 顶贴：同一用户第二次回答 "14"
        api.Post("/c/c/thread/comment", call =>
        {
            var thread = state.ThreadById(call["tid"]);
            if (thread == null)
                return Api.Error("4", "该贴已被删除");
            if (!thread.Dings.Add(call.User.Id))
                return Api.Error("14", "您已经顶过这个贴子了");
            return new { error_code = "0", error_msg = "" };
        });

        // 贴子里的图片：23 字节的头，接着是图片本身
        api.App.MapGet("/c/p/img", (string src) =>
        {
            Picture picture;
            if (!state.Pictures.TryGetValue(src ?? "", out picture))
                return Results.Bytes(new byte[0], "image/jpeg");
            return Results.Bytes(Encoding.UTF8.GetBytes("app:tiebaclient;type:0;").Concat(picture.Bytes).ToArray(), "image/jpeg");
        });
    }

    /// <summary>贴子里的作者</summary>
    public static object Author(User user)
    {
        return new { id = user.Id, name = user.Name, name_show = user.Name, type = "1", portrait = user.Portrait };
    }

    private static object Forum(User user, Bar bar)
    {
        return new { id = bar.Id, name = bar.Name, is_exists = "1", is_like = user.Likes.Contains(bar.Name) ? "1" : "0", good_classify = new object[0] };
    }

    private static object Post(State state, Post post, bool withPortrait)
    {
        var author = state.UserById(post.AuthorId);
        return new
        {
            id = post.Id,
            title = "",
            floor = post.Floor,
            time = post.Time,
            author = new { id = author.Id, name = author.Name, name_show = author.Name, type = "1", portrait = withPortrait ? author.Portrait : "" },
            content = Content(state, post.Text),
            sub_post_number = state.Posts.Count(p => p.ParentId == post.Id),
        };
    }

    /// <summary>文字里 @ 到的已有用户</summary>
    public static IEnumerable<User> Mentions(State state, string text)
    {
        return Markup.Matches(text).Where(m => m.Groups[4].Success).Select(m => state.UserByName(m.Groups[4].Value)).Where(u => u != null);
    }

    /// <summary>
    /// 把保存的文字分成内容项：文字 "0"、链接 "1"、图片 "3"（src 为图片 id）、@已有用户 "4"（带 uid）；
    /// 表情标记 #(…) 留作文字
    /// </summary>
    public static object[] Content(State state, string text)
    {
        var items = new List<object>();
        var plain = new StringBuilder();
        int index = 0;
        foreach (Match match in Markup.Matches(text))
        {
            plain.Append(text, index, match.Index - index);
            index = match.Index + match.Length;
            var user = match.Groups[4].Success ? state.UserByName(match.Groups[4].Value) : null;
            if (match.Groups[4].Success && user == null)
            {
                plain.Append(match.Value);
                continue;
            }
            if (plain.Length > 0)
                items.Add(new { type = "0", text = plain.ToString() });
            plain.Clear();
            if (match.Groups[1].Success)
                items.Add(new { type = "3", src = match.Groups[1].Value });
            else if (user != null)
                items.Add(new { type = "4", text = match.Value, uid = user.Id });
            else
                items.Add(new { type = "1", text = match.Value });
        }
        plain.Append(text, index, text.Length - index);
        if (plain.Length > 0)
            items.Add(new { type = "0", text = plain.ToString() });
        return items.ToArray();
    }
}
