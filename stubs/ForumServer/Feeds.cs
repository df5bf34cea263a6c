// 论坛服务替身（stand-in）：提醒——回复我的、@我的，每页 20 个，新的在前。
namespace ForumServer;

public static class Feeds
{
    public static void Map(Api api)
    {
        var state = api.State;

        // 回复我的：别人在我的贴子里回的楼（type "0"），别人在我的楼里回的楼中楼（type "1"，quote_pid 为我的楼）
        api.Post("/c/u/feed/replyme", call =>
        {
            var me = call.User;
            var replies = state.Posts.Where(p => p.AuthorId != me.Id && (p.ParentId == null
                    ? p.Floor > 1 && state.ThreadById(p.Tid).AuthorId == me.Id
                    : state.Posts.First(f => f.Id == p.ParentId).AuthorId == me.Id));
            return Feed(state, replies, call["pn"], "reply_list");
        });

        // @我的：别人的楼与楼中楼里写了 @我的名字
        api.Post("/c/u/feed/atme", call =>
        {
            var me = call.User;
            var mentions = state.Posts.Where(p => p.AuthorId != me.Id
                && Threads.Mentions(state, p.Text).Contains(me));
            return Feed(state, mentions, call["pn"], "at_list");
        });
    }

    private static object Feed(State state, IEnumerable<Post> posts, string pn, string listName)
    {
        var list = posts.OrderByDescending(p => p.Time).ToList();
        var page = Forums.Page(list.Count, 20, pn);
        var items = list.Skip((page.Number - 1) * 20).Take(20).Select(p =>
        {
            var thread = state.ThreadById(p.Tid);
            var quoted = p.ParentId == null ? state.Posts.First(f => f.Tid == thread.Id && f.Floor == 1 && f.ParentId == null) : state.Posts.First(f => f.Id == p.ParentId);
            var replyer = state.UserById(p.AuthorId);
            return new
            {
                is_floor = p.ParentId == null ? "0" : "1",
                type = p.ParentId == null ? "0" : "1",
                unread = "1",
                replyer = new { id = replyer.Id, name = replyer.Name, name_show = replyer.Name, portrait = replyer.Portrait },
                quote_user = Threads.Author(state.UserById(quoted.AuthorId)),
                title = thread.Title,
                content = p.Text,
                quote_content = quoted.Text,
                thread_id = thread.Id,
                post_id = p.Id,
                quote_pid = p.ParentId ?? "",
                time = p.Time,
                fname = state.BarById(thread.Fid).Name,
            };
        }).ToArray();
        return new Dictionary<string, object>
        {
            ["error_code"] = "0",
            ["page"] = page.Reply,
            [listName] = items,
            ["message"] = new { fans = "0", replyme = "0", atme = "0" },
        };
    }
}
