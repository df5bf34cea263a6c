/*
 * Maps one entry of a hot list, reading forum name, title, forum id and reply count from the keys
 * "fname", "title", "fid" and "replynum". ReplyNum is text, so sorting or summing replies needs a
 * parse first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using System.Runtime.Serialization;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class HotListModel
    {
        private string _fName;
        private string _title;
        private string _fId;
        private string _replyNum;

        [DataMember(Name = "fname")]
        public string FName
        {
            get { return _fName; }
            set { _fName = value; }
        }

        [DataMember(Name = "title")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [DataMember(Name = "fid")]
        public string FId
        {
            get { return _fId; }
            set { _fId = value; }
        }

        /// <summary>
        /// This key has no underscore, unlike "reply_num" in the thread models, and must be kept
        /// exactly as written to match the input.
        /// </summary>
        [DataMember(Name = "replynum")]
        public string ReplyNum
        {
            get { return _replyNum; }
            set { _replyNum = value; }
        }
    }
}
