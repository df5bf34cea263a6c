/*
 * Maps one user reference with id, name, portrait and name_show; ReplyListModel uses it for both
 * Replyer and QuoteUser. Portrait is held as the raw string sent, and nothing here turns it into
 * an image address.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using System.Runtime.Serialization;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class ReplyerModel
    {
        private string _id;
        private string _name;
        private string _portrait;
        private string _nameShow;

        [DataMember(Name = "id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember(Name = "name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [DataMember(Name = "portrait")]
        public string Portrait
        {
            get { return _portrait; }
            set { _portrait = value; }
        }

        /// <summary>
        /// NameShow is separate from Name and may be null when its key is absent.
        /// </summary>
        [DataMember(Name = "name_show")]
        public string NameShow
        {
            get { return _nameShow; }
            set { _nameShow = value; }
        }
    }
}
