/*
 * Holds one post read from "post" and a list of sub-posts from "subpost_list", together with the
 * forum and thread they belong to, an AntiModel and paging data, plus the BaseModel status fields.
 * Post and SubPostList share the PostListModel type, so one type describes both the single post
 * and each sub-post. No member raises change events.
 */
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    [DataContract]
    public class SubFloorModel : Model.SubModel.BaseModel
    {
        private Model.SubModel.ForumModel _forum;
        private Model.SubModel.ThreadModel _thread;
        /// <summary>
        /// A single PostListModel object, unlike SubPostList, which is an array of the same type.
        /// </summary>
        private Model.SubModel.PostListModel _post;
        private Model.SubModel.PostListModel[] _subPostList;
        private Model.SubModel.AntiModel _anti;
        private Model.SubModel.PageModel _page;

        public SubFloorModel() {}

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

        [DataMember(Name="post")]
        public Model.SubModel.PostListModel Post
        {
            get { return _post; }
            set { _post = value; }
        }

        /// <summary>
        /// Array read from "subpost_list"; its length is whatever the response gives, and it stays
        /// null when the member is absent.
        /// </summary>
        [DataMember(Name="subpost_list")]
        public Model.SubModel.PostListModel[] SubPostList
        {
            get { return _subPostList; }
            set { _subPostList = value; }
        }

        [DataMember(Name="anti")]
        public Model.SubModel.AntiModel Anti
        {
            get { return _anti; }
            set { _anti = value; }
        }

        [DataMember(Name="page")]
        public Model.SubModel.PageModel Page
        {
            get { return _page; }
            set { _page = value; }
        }
    }
}
