/*
 * Maps the details of one thread: id, title, reply, repost and comment counts, an AuthorModel, and
 * two flags read from "isLzDeleteAll" and "has_commented". Every scalar is a string as received
 * and the nested author may be null. Callers therefore parse the counts and null-check Author
 * before use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using System.Runtime.Serialization;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class ThreadModel
    {
        private string _id;
        private string _title;
        private string _replyNum;
        private string _repostNum;
        private AuthorModel _author;
        private string _commentNum;
        private string _isLzDeleteAll;
        private string _hasCommented;

        [DataMember(Name = "id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember(Name = "title")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [DataMember(Name = "reply_num")]
        public string ReplyNum
        {
            get { return _replyNum; }
            set { _replyNum = value; }
        }

        [DataMember(Name = "repost_num")]
        public string RepostNum
        {
            get { return _repostNum; }
            set { _repostNum = value; }
        }

        /// <summary>
        /// The same AuthorModel type is used by ThreadListModel and PostListModel.
        /// </summary>
        [DataMember(Name = "author")]
        public AuthorModel Author
        {
            get { return _author; }
            set { _author = value; }
        }

        [DataMember(Name = "comment_num")]
        public string CommentNum
        {
            get { return _commentNum; }
            set { _commentNum = value; }
        }

        /// <summary>
        /// This key is camel-case rather than snake-case like the rest; renaming it to match the
        /// others would stop it from matching the incoming data.
        /// </summary>
        [DataMember(Name = "isLzDeleteAll")]
        public string IsLzDeleteAll
        {
            get { return _isLzDeleteAll; }
            set { _isLzDeleteAll = value; }
        }

        [DataMember(Name = "has_commented")]
        public string HasCommented
        {
            get { return _hasCommented; }
            set { _hasCommented = value; }
        }
    }
}
