/*
 * Maps three counters, read from "fans", "replyme" and "atme", into string properties. They are
 * not numbers here, so any badge or total must parse them and handle null when a key is absent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using System.Runtime.Serialization;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class MessageModel
    {
        private string _fans;
        private string _replyMe;
        private string _atMe;

        [DataMember(Name = "fans")]
        public string Fans
        {
            get { return _fans; }
            set { _fans = value; }
        }

        [DataMember(Name = "replyme")]
        public string ReplyMe
        {
            get { return _replyMe; }
            set { _replyMe = value; }
        }

        [DataMember(Name = "atme")]
        public string AtMe
        {
            get { return _atMe; }
            set { _atMe = value; }
        }
    }
}
