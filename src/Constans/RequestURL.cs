//请求Url地址
namespace VelvoLio.Constans
{
    /// <summary>
    /// Lists the endpoint URLs as one public static string per operation, each with a comment
    /// naming its purpose. All of them use one host over plain HTTP and differ only by path. Every
    /// endpoint under /c/c/ adds, likes, unlikes, follows, unfollows, uploads, comments on or
    /// modifies something, while the others read data or handle login, registration and sync.
    /// FavoLikeBar and Like carry the same comment but use different paths, and so do UnFavoLikeBar
    /// and UnLike, so check the path before reusing one of them.
    /// </summary>
    public class RequestURL
    {
        /// <summary>
        /// The constructor holds no state, and callers read every URL through the class name. The
        /// fields are neither const nor readonly, so an assignment anywhere changes the URL for
        /// every later request.
        /// </summary>
        public RequestURL()
        { }

        //注册
        public static string Register = "http://c.tieba.baidu.com/c/s/regreal";
        //获取短信验证码
        public static string GetSMSCode = "http://c.tieba.baidu.com/c/s/getsmscode";
        //登录
        public static string Login = "http://c.tieba.baidu.com/c/s/login";
        //喜欢吧
        public static string FavoLikeBar = "http://c.tieba.baidu.com/c/f/forum/favolike";
        //取消喜欢吧
        public static string UnFavoLikeBar = "http://c.tieba.baidu.com/c/c/forum/unfavolike";
        //主题贴列表
        public static string ThemePage = "http://c.tieba.baidu.com/c/f/frs/page";
        //贴子详情
        public static string ForumDetail = "http://c.tieba.baidu.com/c/f/pb/page";
        //楼层
        public static string Floor = "http://c.tieba.baidu.com/c/f/pb/floor";
        //发表新主题帖
        public static string AddTheme = "http://c.tieba.baidu.com/c/c/thread/add";
        //获取消息页面需要的数据
        public static string GetMsg = "http://c.tieba.baidu.com/c/s/msg";
        //以回复形式发表主题帖
        public static string Reply = "http://c.tieba.baidu.com/c/c/post/add";
        //喜欢吧
        public static string Like = "http://c.tieba.baidu.com/c/c/forum/like";
        //取消喜欢吧
        public static string UnLike = "http://c.tieba.baidu.com/c/c/forum/unlike";
        //获取个人资料
        public static string PersonalData = "http://c.tieba.baidu.com/c/u/user/profile";
        //获取我的关注列表
        public static string MyConcern = "http://c.tieba.baidu.com/c/u/follow/page"; 
        //获取我的粉丝列表
        public static string MyFans = "http://c.tieba.baidu.com/c/u/fans/page";
        //获取他关注的用户列表
        public static string UserConcernList = "http://c.tieba.baidu.com/c/u/follow/list";   
        //上传图片
        public static string UploadPhoto = "http://c.tieba.baidu.com/c/c/img/upload";
        //赞
        public static string Ding = "http://c.tieba.baidu.com/c/c/thread/comment";
        //关注
        public static string Concern = "http://c.tieba.baidu.com/c/c/user/follow";
        //取消关注
        public static string UnConcern = "http://c.tieba.baidu.com/c/c/user/unfollow"; 
        //获取热门动态列表
        public static string Hot = "http://c.tieba.baidu.com/c/s/hot";
        //修改个人资料
        public static string Modify = "http://c.tieba.baidu.com/c/c/profile/modify";
        //搜索贴吧列表
        public static string BarSug = "http://c.tieba.baidu.com/c/f/forum/sug";
        //回复我的列表页面
        public static string ReplyMe = "http://c.tieba.baidu.com/c/u/feed/replyme";
        //提到我的列表页面
        public static string AtMe = "http://c.tieba.baidu.com/c/u/feed/atme";
        //获取验证码
        public static string GetVCode = "http://c.tieba.baidu.com/c/f/anti/vcode";
        //同步数据
        public static string Sync = "http://c.tieba.baidu.com/c/s/sync";
        //贴吧图片
        public static string TiebaImage = "http://c.tieba.baidu.com/c/p/img";
    }
}
