/*
 * Holds the user-facing message for each code in CapiErrno, field for field under the same names.
 * A caller that has matched a returned code to a CapiErrno field reads its text from the CapiError
 * field of that name, and a code with no matching field has no text here.
 */
namespace VelvoLio.Constans
{
    public class CapiError
    {
        public CapiError()
        { }

        public static string USER_NOT_LOGIN = "用户未登录";
        public static string USERNAME_OR_PASSWD_ERROR = "用户名或密码错误";
        public static string FORUM_NOT_EXIST = "该吧还未建立，去看看其他贴吧吧";
        public static string THREAD_NOT_EXIST = "这个贴子可能已被删除啦，去看看其他贴子吧";
        public static string NEED_VCODE = "需要验证码";
        public static string VCODE_INPUT_ERROR = "验证码输入错误";
        public static string OP_TOO_FAST = "您的操作太频繁了";
        public static string POST_NEED_AUDIT = "为了维护贴吧的质量,您发表的贴子需要先经过系统审核,您可以先浏览一下别的贴子";
        public static string UID_PRISON = "您的账号由于不恰当操作已被封,您可以申请解封账号";
        public static string UIP_PRISON = "您的网络地址由于不恰当操作已被封,您可以申请解封IP";
        public static string POST_REPEAT = "发贴重复";
        public static string CONTENT_BUHEXIE = "发贴含有不适当内容或广告,请重新提交";
        public static string INSERT_TO_MANY_SMILE = "插入表情数过多";
        public static string HAS_COMMENTED = "您已赞过";
        public static string FILE_UPLOAD_SIZE_ERROR = "图片太大";

        /// <summary>
        /// Request-level codes 100 to 102 and the internal code 500 all share one generic
        /// unknown-error text, so the user cannot tell them apart; only the upload network error,
        /// code 103, gets its own text.
        /// </summary>
        public static string METHOD_MUST_POST = "未知错误";
        public static string PARAM_NOT_ENOUGH = "未知错误";
        public static string INVALID_SIGN = "未知错误";
        public static string FILE_UPLOAD_NET_ERROR = "文件上传网络错误";

        public static string INTERNAL_ERROR = "未知错误";

        //注册错误
        public static string USERNAME_HAS_REGED = "此用户名已被注册，请另换一个";
        /// <summary>
        /// The name and password limits given in these registration messages, such as 6 to 14
        /// characters for a password, are only shown to the user and are not enforced in this
        /// class.
        /// </summary>
        public static string USERNAME_IS_INVALID = "用户名最长不得超过7个汉字，或14个字节(数字，字母和下划线)";
        public static string USERNAME_BU_HEXIE = "此用户名不可使用";
        public static string PASSWD_IS_INVALID = "密码最少6个字符，最长不得超过14个字符";
        public static string PASSWD_IS_TOO_SIMPLE = "您的密码结构太过简单，请更换更复杂的密码，否则无法注册成功。";

        //登录错误
        public static string USER_CANNOT_LOGIN = "对不起，您现在无法登陆";

        //喜欢错误
        public static string USER_HAS_LIKE_FORUM = "您已喜欢过该吧了";
        public static string USER_HASNOT_LIKE_FORUM = "您未喜欢该吧";

        /// <summary>
        /// Codes 24 and 25 map to exactly the same message.
        /// </summary>
        public static string USER_WAFENG = "为抵御挖坟危害，本吧吧主已放出贴吧神兽-超级静止蛙，本贴暂时无法回复";
        public static string USER_JINGZHIWA = "为抵御挖坟危害，本吧吧主已放出贴吧神兽-超级静止蛙，本贴暂时无法回复";
    }
}
