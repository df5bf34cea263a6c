/*
 * Holds one page of a thread: the user, the forum and thread, the posts in PostList, paging data,
 * an AntiModel and a HasFloor value, on top of the BaseModel status fields. Every member here is a
 * plain get/set with no change event, so changes made after loading are not announced to bindings.
 */
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    [DataContract]
    public class ForumDetailModel : Model.SubModel.BaseModel
    {
        private Model.SubModel.UserModel _user;
        private Model.SubModel.ForumModel _forum;
        private Model.SubModel.ThreadModel _thread;
        private Model.SubModel.PostListModel[] _postList;
        private Model.SubModel.PageModel _page;
        private Model.SubModel.AntiModel _anti;
        private string _hasFloor;

        public ForumDetailModel() {}

        [DataMember(Name="user")]
        public Model.SubModel.UserModel User
        {
            get { return _user; }
            set { _user = value; }
        }

        [DataMember(Name="forum")]
        public Model.SubModel.ForumModel Forum
        {
            get { return _forum; }
            set { _forum = value; }
        }

        [DataMember(Name="thread")]
        public Model.SubModel.ThreadModel Thread
        {
            get { return _thread; }
            set { _thread = value; }
        }

        /// <summary>
        /// Posts of the current page as PostListModel items; SubFloorModel uses the same type for
        /// both its single post and its sub-post list.
        /// </summary>
        [DataMember(Name="post_list")]
        public Model.SubModel.PostListModel[] PostList
        {
            get { return _postList; }
            set { _postList = value; }
        }

        [DataMember(Name="page")]
        public Model.SubModel.PageModel Page
        {
            get { return _page; }
            set { _page = value; }
        }

        [DataMember(Name="anti")]
        public Model.SubModel.AntiModel Anti
        {
            get { return _anti; }
            set { _anti = value; }
        }

        /// <summary>
        /// Kept as the raw string from "has_floor"; nothing here parses or checks it.
        /// </summary>
        [DataMember(Name="has_floor")]
        public string HasFloor
        {
            get { return _hasFloor; }
            set { _hasFloor = value; }
        }
    }
}
