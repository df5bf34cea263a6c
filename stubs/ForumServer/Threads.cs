// 论坛服务替身（stand-in）：读贴、楼中楼、顶贴、图片。
namespace ForumServer;

public static class Threads
{
    public static void Map(Api api)
    {
    }

    /// <summary>贴子里的作者</summary>
    public static object Author(User user)
    {
        return new { id = user.Id, name = user.Name, name_show = user.Name, type = "1", portrait = user.Portrait };
    }
}
