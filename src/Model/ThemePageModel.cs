/*
 * Receives one page of a forum's thread listing. The user, the forum, the thread array, the "anti"
 * block and paging data are each mapped from their JSON key into their own model, on top of
 * BaseModel.
 */
using VelvoLio.Model.SubModel;
using System.Runtime.Serialization;
namespace VelvoLio.Model
{
    /// <summary>
    /// 主题页面返回模型
    /// </summary>
    [DataContract]
    public class ThemePageModel:BaseModel
    {
        #region 数据契约
        private UserModel _user;
        private ForumModel _forum;
        /// <summary>
        /// When the response has no "thread_list" key this stays null rather than an empty array.
        /// </summary>
        private ThreadListModel[] _threadList;
        private AntiModel _anti;
        private PageModel _page;
        [DataMember(Name = "user")]
        public UserModel User
        {
            get { return _user; }
            set { _user = value; }
        }
        [DataMember(Name = "forum")]
        public ForumModel Forum
        {
            get { return _forum; }
            set { _forum = value; }
        }
        [DataMember(Name = "thread_list")]
        public ThreadListModel[] ThreadList
        {
            get { return _threadList; }
            set { _threadList = value; }
        }
        [DataMember(Name = "anti")]
        public AntiModel Anti
        {
            get { return _anti; }
            set { _anti = value; }
        }
        [DataMember(Name = "page")]
        public PageModel Page
        {
            get { return _page; }
            set { _page = value; }
        }
        #endregion
    }
}
