/*
 * Maps one reply notice from serialized data. It holds flags and a type, the replying user and the
 * quoted user as ReplyerModel objects, the reply and quoted text, and ids for the thread, post and
 * quoted post along with the forum name. Unlike PostListModel, its properties are plain and raise
 * no change notification, so a view bound to it will not see later assignments. Content and
 * QuoteContent are single strings here, not ContentModel arrays.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using System.Runtime.Serialization;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class ReplyListModel
    {
        private string _isFloor;
        private string _type;
        private string _unRead;
        /// <summary>
        /// Replyer and QuoteUser share the ReplyerModel shape; QuoteUser stays null when the input
        /// has no "quote_user" key.
        /// </summary>
        private ReplyerModel _replyer;
        private ReplyerModel _quoteUser;
        private string _title;
        private string _content;
        private string _quoteContent;
        /// <summary>
        /// ThreadId, PostId and QuotePId are kept as strings exactly as sent, with no check that
        /// they are present or numeric.
        /// </summary>
        private string _threadId;
        private string _postId;
        private string _time;
        private string _fName;
        private string _quotePId;

        /// <summary>
        /// IsFloor is a flag held as a string.
        /// </summary>
        [DataMember(Name = "is_floor")]
        public string IsFloor
        {
            get { return _isFloor; }
            set { _isFloor = value; }
        }

        [DataMember(Name = "type")]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// UnRead is text, so a test for an unread notice compares strings rather than a bool.
        /// </summary>
        [DataMember(Name = "unread")]
        public string UnRead
        {
            get { return _unRead; }
            set { _unRead = value; }
        }

        [DataMember(Name = "replyer")]
        public ReplyerModel Replyer
        {
            get { return _replyer; }
            set { _replyer = value; }
        }

        [DataMember(Name = "quote_user")]
        public ReplyerModel QuoteUser
        {
            get { return _quoteUser; }
            set { _quoteUser = value; }
        }

        [DataMember(Name = "title")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [DataMember(Name = "content")]
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        [DataMember(Name = "quote_content")]
        public string QuoteContent
        {
            get { return _quoteContent; }
            set { _quoteContent = value; }
        }

        [DataMember(Name = "thread_id")]
        public string ThreadId
        {
            get { return _threadId; }
            set { _threadId = value; }
        }

        [DataMember(Name = "post_id")]
        public string PostId
        {
            get { return _postId; }
            set { _postId = value; }
        }

        [DataMember(Name = "time")]
        public string Time
        {
            get { return _time; }
            set { _time = value; }
        }

        [DataMember(Name = "fname")]
        public string FName
        {
            get { return _fName; }
            set { _fName = value; }
        }

        [DataMember(Name = "quote_pid")]
        public string QuotePId
        {
            get { return _quotePId; }
            set { _quotePId = value; }
        }
    }
}
