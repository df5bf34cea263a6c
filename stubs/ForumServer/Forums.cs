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
            var posted = state.Posts.Where(p => p.AuthorId == user.Id).Select(p => state.Threads.First(t => t.Id == p.Tid).Fid);
            var bars = state.Bars.Where(b => user.Likes.Contains(b.Name) || posted.Contains(b.Id));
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
    }

    /// <summary>等级随在此吧的发贴数增长：每 5 贴升一级</summary>
    public static string Level(State state, User user, Bar bar)
    {
        int count = state.Posts.Count(p => p.AuthorId == user.Id && state.Threads.First(t => t.Id == p.Tid).Fid == bar.Id);
        return (1 + count / 5).ToString();
    }
}
