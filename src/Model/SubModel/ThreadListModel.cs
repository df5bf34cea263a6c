/*
 * Maps one row of a thread list, with counts, flags, a last-time value, the thread's AuthorModel
 * and a LastReplyerModel for the latest reply. All scalar values are strings as sent, so sorting
 * or filtering rows means parsing them first. Nested objects may be null when their keys are
 * absent. The properties are plain and raise no change events.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using System.Runtime.Serialization;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class ThreadListModel
    {
        private string _id;
        private string _title;
        private string _replyNum;
        private string _viewNum;
        /// <summary>
        /// Held as text, and comparing two such values as strings orders "999" after "1000", so
        /// parse before sorting.
        /// </summary>
        private string _lastTimeInt;
        /// <summary>
        /// IsTop and IsGood are flags kept as strings, so a filter must compare against the exact
        /// string sent.
        /// </summary>
        private string _isTop;
        private string _isGood;
        private AuthorModel _author;
        private LastReplyerModel _lastReplyer;
        private string _commentNum;
        private string _showCommented;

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

        /// <summary>
        /// ReplyNum and ViewNum are counts as text; summing them needs parsing and a rule for null.
        /// </summary>
        [DataMember(Name = "reply_num")]
        public string ReplyNum
        {
            get { return _replyNum; }
            set { _replyNum = value; }
        }

        [DataMember(Name = "view_num")]
        public string ViewNum
        {
            get { return _viewNum; }
            set { _viewNum = value; }
        }

        [DataMember(Name = "last_time_int")]
        public string LastTimeInt
        {
            get { return _lastTimeInt; }
            set { _lastTimeInt = value; }
        }

        [DataMember(Name = "is_top")]
        public string IsTop
        {
            get { return _isTop; }
            set { _isTop = value; }
        }

        [DataMember(Name = "is_good")]
        public string IsGood
        {
            get { return _isGood; }
            set { _isGood = value; }
        }

        [DataMember(Name = "author")]
        public AuthorModel Author
        {
            get { return _author; }
            set { _author = value; }
        }

        [DataMember(Name = "last_replyer")]
        public LastReplyerModel LastReplyer
        {
            get { return _lastReplyer; }
            set { _lastReplyer = value; }
        }

        /// <summary>
        /// CommentNum and ShowCommented are separate from ReplyNum and come from their own keys.
        /// </summary>
        [DataMember(Name = "comment_num")]
        public string CommentNum
        {
            get { return _commentNum; }
            set { _commentNum = value; }
        }

        [DataMember(Name = "show_commented")]
        public string ShowCommented
        {
            get { return _showCommented; }
            set { _showCommented = value; }
        }
    }
}
