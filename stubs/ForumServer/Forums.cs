// 论坛服务替身（stand-in）：我的吧、吧的贴子列表、喜欢与取消喜欢、热门。
namespace ForumServer;

public static class Forums
{
    public static void Map(Api api)
    {
        var state = api.State;

        // 我的吧：喜欢的吧（is_like "1"，favo_type "1"）与发过贴但没喜欢的吧（is_like "0"，favo_type "2"）
        api.Post("/c/f/forum/favolike", call =>
        {
            var user = call.User;
            var posted = state.Posts.Where(p => p.AuthorId == user.Id).Select(p => state.ThreadById(p.Tid).Fid);
            var bars = state.Bars.Where(b => user.Likes.Contains(b.Name) || (posted.Contains(b.Id) && !user.Removed.Contains(b.Name)));
            return new
            {
                error_code = "0",
                forum_list = bars.Select(b => new
                {
                    id = b.Id,
                    name = b.Name,
                    level_id = Level(state, user, b),
                    is_like = user.Likes.Contains(b.Name) ? "1" : "0",
                    favo_type = user.Likes.Contains(b.Name) ? "1" : "2",
                }).ToArray(),
            };
        });

        // 从"我的吧"删掉一个吧：喜欢的取消喜欢，发过贴的不再列出
        api.Post("/c/c/forum/unfavolike", call =>
        {
            var bar = state.BarById(call["fid"]);
            if (bar == null)
                return Api.Error("3", "吧不存在");
            call.User.Likes.Remove(bar.Name);
            if (!call.User.Removed.Contains(bar.Name))
                call.User.Removed.Add(bar.Name);
            return new { error_code = "0", error_msg = "" };
        });

        // 吧的贴子列表：每页 20 个，置顶在前，其余按最后回复时间；is_good、cid 筛选精品
        api.Post("/c/f/frs/page", call =>
        {
            var bar = state.BarByName(call["kw"]);
            if (bar == null)
                return Api.Error("3", "该吧不存在");
            if (bar.Unsupported)
                return Api.Error("30", "本吧暂不开放");
            var threads = state.Threads.Where(t => t.Fid == bar.Id
                    && (call["is_good"] != "1" || t.IsGood)
                    && (call["cid"] == "0" || call["cid"] == "" || t.Cid == call["cid"]))
                .OrderByDescending(t => t.IsTop).ThenByDescending(t => t.LastTime).ToList();
            var page = Page(threads.Count, 20, call["pn"]);
            return new
            {
                error_code = "0",
                user = new { id = call.User.Id, name = call.User.Name },
                forum = new
                {
                    id = bar.Id,
                    name = bar.Name,
                    is_exists = "1",
                    is_like = call.User.Likes.Contains(bar.Name) ? "1" : "0",
                    good_classify = bar.Classes.Select(c => new { class_id = c.Id, class_name = c.Name }).ToArray(),
                },
                thread_list = threads.Skip((page.Number - 1) * 20).Take(20).Select(t =>
                {
                    var author = state.UserById(t.AuthorId);
                    var last = state.UserById(state.Posts.Where(p => p.Tid == t.Id).OrderBy(p => p.Time).Last().AuthorId);
                    return new
                    {
                        id = t.Id,
                        title = t.Title,
                        reply_num = state.Posts.Count(p => p.Tid == t.Id && p.ParentId == null) - 1,
                        last_time_int = t.LastTime,
                        is_top = t.IsTop ? "1" : "0",
                        is_good = t.IsGood ? "1" : "0",
                        author = Threads.Author(author),
                        last_replyer = Threads.Author(last),
                    };
                }).ToArray(),
                anti = new { tbs = call.User.Tbs },
                page = page.Reply,
            };
        });

        // 喜欢该吧；已喜欢回答 "22"
        api.Post("/c/c/forum/like", call =>
        {
            var bar = state.BarById(call["fid"]);
            if (bar == null)
                return Api.Error("3", "该吧不存在");
            if (call.User.Likes.Contains(bar.Name))
                return Api.Error("22", "您已经喜欢过本吧了");
            call.User.Likes.Add(bar.Name);
            return new { error_code = "0", error_msg = "" };
        });

        // 取消喜欢；没喜欢回答 "23"
        api.Post("/c/c/forum/unlike", call =>
        {
            var bar = state.BarById(call["fid"]);
            if (bar == null)
                return Api.Error("3", "该吧不存在");
            if (!call.User.Likes.Remove(bar.Name))
                return Api.Error("23", "您还没有喜欢本吧");
            return new { error_code = "0", error_msg = "" };
        });

        // 热门：回复最多的贴子在前；fid 带贴子的 id（客户端把它当贴子打开）
        api.Post("/c/s/hot", call =>
        {
            return new
            {
                error_code = "0",
                hotlist = state.Threads
                    .Select(t => new { thread = t, replies = state.Posts.Count(p => p.Tid == t.Id) - 1 })
                    .OrderByDescending(t => t.replies).Take(20)
                    .Select(t => new { fname = state.BarById(t.thread.Fid).Name, title = t.thread.Title, fid = t.thread.Id, replynum = t.replies })
                    .ToArray(),
            };
        });
    }

    /// <summary>一页：页码限制在 1 与总页数之间</summary>
    public class PageInfo
    {
        public int Number { get; init; }
        public object Reply { get; init; }
    }

    public static PageInfo Page(int count, int size, string pn)
    {
        int total = Math.Max(1, (count + size - 1) / size);
        int number;
        if (!int.TryParse(pn, out number) || number < 1)
            number = 1;
        number = Math.Min(number, total);
        return new PageInfo
        {
            Number = number,
            Reply = new
            {
                page_size = size,
                offset = (number - 1) * size,
                current_page = number,
                total_page = total,
                total_count = count,
                has_more = number < total ? "1" : "0",
                has_prev = number > 1 ? "1" : "0",
            },
        };
    }

    /// <summary>等级随在此吧的发贴数增长：每 5 贴升一级</summary>
    public static string Level(State state, User user, Bar bar)
    {
        int count = state.Posts.Count(p => p.AuthorId == user.Id && state.ThreadById(p.Tid).Fid == bar.Id);
        return (1 + count / 5).ToString();
    }
}
