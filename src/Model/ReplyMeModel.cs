/*
 * Holds one page of reply entries: paging data, ReplyListModel items from "reply_list" and a
 * message block, beside the BaseModel status fields. AtMeModel has the same layout with "at_list".
 */
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    [DataContract]
    public class ReplyMeModel : Model.SubModel.BaseModel
    {
        private Model.SubModel.PageModel _page;
        private Model.SubModel.ReplyListModel[] _replyList;
        private Model.SubModel.MessageModel _message; 

        public ReplyMeModel() {}

        [DataMember(Name="page")]
        public Model.SubModel.PageModel Page
        {
            get { return _page; }
            set { _page = value; }
        }
        
        /// <summary>
        /// Page and Message are single objects while this is an array, which stays null rather than
        /// empty when "reply_list" is absent.
        /// </summary>
        [DataMember(Name="reply_list")]
        public Model.SubModel.ReplyListModel[] ReplyList
        {
            get { return _replyList; }
            set { _replyList = value; }
        }

         [DataMember(Name="message")]
        public Model.SubModel.MessageModel Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
