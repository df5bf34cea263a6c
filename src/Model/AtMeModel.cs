/*
 * Holds one page of mention entries: paging data, the entries as ReplyListModel items and a
 * message block, on top of the BaseModel status fields. ReplyMeModel has the same layout but reads
 * its list from "reply_list".
 */
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    [DataContract]
    public class AtMeModel : Model.SubModel.BaseModel
    {        
        private Model.SubModel.PageModel _page;
        private Model.SubModel.ReplyListModel[] _atList;
        private Model.SubModel.MessageModel _message;

        public AtMeModel() {}

        [DataMember(Name="page")]
        public Model.SubModel.PageModel Page
        {
            get { return _page; }
            set { _page = value; }
        }
        
        /// <summary>
        /// Read from "at_list"; left null rather than empty when the member is missing.
        /// </summary>
        [DataMember(Name="at_list")]
        public Model.SubModel.ReplyListModel[] AtList
        {
            get { return _atList; }
            set { _atList = value; }
        }

        [DataMember(Name="message")]
        public Model.SubModel.MessageModel Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
