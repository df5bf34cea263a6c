/*
 * Response for a liked-forum list: paging data, a ForumListModel array, an AntiModel and an array
 * of InfoModel, alongside the BaseModel status fields.
 */
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    [DataContract]
    public class FavoLikeModel : Model.SubModel.BaseModel
    {
        private Model.SubModel.PageModel _page;
        private Model.SubModel.ForumListModel[] _forumList;
        private Model.SubModel.AntiModel _anti;
        private Model.SubModel.InfoModel[] _info;

        public FavoLikeModel() {}

        [DataMember(Name="page")]
        public Model.SubModel.PageModel Page
        {
            get { return _page; }
            set { _page = value; }
        }

        [DataMember(Name="forum_list")]
        public Model.SubModel.ForumListModel[] ForumList
        {
            get { return _forumList; }
            set { _forumList = value; }
        }

        [DataMember(Name="anti")]
        public Model.SubModel.AntiModel Anti
        {
            get { return _anti; }
            set { _anti = value; }
        }

        /// <summary>
        /// Here "info" is read as an array of InfoModel. AddThemeModel reads the same name as a
        /// single InfoModel and LoginModel as strings, so each response type fixes its own shape
        /// for that member.
        /// </summary>
        [DataMember(Name="info")]
        public Model.SubModel.InfoModel[] Info
        {
            get { return _info; }
            set { _info = value; }
        }
    }
}
