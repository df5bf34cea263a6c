// 论坛服务替身（stand-in）：个人资料、修改资料、关注与取消关注、关注列表与粉丝列表。
namespace ForumServer;

public static class People
{
    public static void Map(Api api)
    {
        var state = api.State;

        // 个人资料：计数由状态算出，has_concerned 说明我是否关注了他
        api.Post("/c/u/user/profile", call =>
        {
            var user = state.UserById(call["uid"]);
            if (user == null)
                return Api.Error("3", "用户不存在");
            return new
            {
                error_code = "0",
                user = new
                {
                    id = user.Id,
                    name = user.Name,
                    name_show = user.Name,
                    portrait = user.Portrait,
                    sex = user.Sex,
                    intro = user.Intro,
                    is_login = "1",
                    type = "1",
                    like_forum_num = user.Likes.Count,
                    concern_num = user.Follows.Count,
                    fans_num = state.Users.Count(u => u.Follows.Contains(user.Name)),
                    has_concerned = call.User.Follows.Contains(user.Name) ? "1" : "0",
                },
                anti = new { tbs = call.User.Tbs },
            };
        });

        // 修改我的性别与简介
        api.Post("/c/c/profile/modify", call =>
        {
            call.User.Sex = call["sex"];
            call.User.Intro = call["intro"];
            return new { error_code = "0", error_msg = "" };
        });

        // 关注：客户端发来的是对方的头像标记；已关注回答 "26"
        api.Post("/c/c/user/follow", call =>
        {
            var user = state.Users.FirstOrDefault(u => u.Portrait == call["portrait"]);
            if (user == null)
                return Api.Error("3", "用户不存在");
            if (call.User.Follows.Contains(user.Name))
                return Api.Error("26", "您已经关注过该用户");
            call.User.Follows.Add(user.Name);
            return new { error_code = "0", error_msg = "" };
        });

        // 取消关注；没关注回答 "26"
        api.Post("/c/c/user/unfollow", call =>
        {
            var user = state.Users.FirstOrDefault(u => u.Portrait == call["portrait"]);
            if (user == null)
                return Api.Error("3", "用户不存在");
            if (!call.User.Follows.Remove(user.Name))
                return Api.Error("26", "您还没有关注该用户");
            return new { error_code = "0", error_msg = "" };
        });

        // 关注列表与粉丝列表，每页 20 个
        api.Post("/c/u/follow/page", call =>
        {
            var user = state.UserById(call["uid"]);
            if (user == null)
                return Api.Error("3", "用户不存在");
            return UserPage(user.Follows.Select(state.UserByName).ToList(), call["pn"]);
        });

        api.Post("/c/u/fans/page", call =>
        {
            var user = state.UserById(call["uid"]);
            if (user == null)
                return Api.Error("3", "用户不存在");
            return UserPage(state.Users.Where(u => u.Follows.Contains(user.Name)).ToList(), call["pn"]);
        });
    }

    private static object UserPage(List<User> users, string pn)
    {
        var page = Forums.Page(users.Count, 20, pn);
        return new
        {
            error_code = "0",
            page = page.Reply,
            user_list = users.Skip((page.Number - 1) * 20).Take(20)
                .Select(u => new { id = u.Id, name = u.Name, name_show = u.Name, portrait = u.Portrait, sex = u.Sex, intro = u.Intro })
                .ToArray(),
        };
    }
}
