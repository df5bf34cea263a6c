/*
 * Defines the error codes the remote API can return, held as strings. Each field has a counterpart
 * of the same name in CapiError that holds the text shown to the user, so a code is paired with
 * its message through the field name. The codes are grouped under the comments: request and
 * posting codes, request-level codes in the 100s, an internal code of 500, then registration,
 * login, like and the last reply-blocking group.
 */
namespace VelvoLio.Constans
{
    //启用错误
    public class CapiErrno 
    {
        public CapiErrno()
	    {}

        public static string USER_NOT_LOGIN = "1";
        public static string USERNAME_OR_PASSWD_ERROR = "2";
        public static string FORUM_NOT_EXIST = "3";
        public static string THREAD_NOT_EXIST = "4";
        public static string NEED_VCODE = "5";
        public static string VCODE_INPUT_ERROR = "6";
        public static string OP_TOO_FAST = "7";
        /// <summary>
        /// Declaration order is not numeric order, since 10 comes before 8 and 9, so compare code
        /// values and not field positions.
        /// </summary>
        public static string POST_NEED_AUDIT = "10";
        public static string UID_PRISON = "8";
        public static string UIP_PRISON = "9";
        public static string POST_REPEAT = "11";
        public static string CONTENT_BUHEXIE = "12";
        public static string INSERT_TO_MANY_SMILE = "13";
        public static string HAS_COMMENTED = "14";
        public static string FILE_UPLOAD_SIZE_ERROR = "15";

        public static string METHOD_MUST_POST = "100";
        public static string PARAM_NOT_ENOUGH = "101";
        public static string INVALID_SIGN = "102";
        public static string FILE_UPLOAD_NET_ERROR = "103";

        public static string INTERNAL_ERROR = "500";

        //注册错误
        public static string USERNAME_HAS_REGED = "16";
        public static string USERNAME_IS_INVALID = "17";
        public static string USERNAME_BU_HEXIE = "18";
        public static string PASSWD_IS_INVALID = "19";
        public static string PASSWD_IS_TOO_SIMPLE = "20";

        //登录错误
        public static string USER_CANNOT_LOGIN = "21";

        //喜欢错误
        public static string USER_HAS_LIKE_FORUM = "22"; 
        public static string USER_HASNOT_LIKE_FORUM = "23";

        //挖坟错误
        public static string USER_WAFENG = "24";
        public static string USER_JINGZHIWA = "25";
    }
}
