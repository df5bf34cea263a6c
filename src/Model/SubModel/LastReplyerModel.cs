/*
 * Maps the user named in a thread's "last_replyer" field, with name, name_show, type and id as
 * strings; ThreadListModel.LastReplyer holds one of these.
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
    public class LastReplyerModel
    {
        private string _name;
        private string _nameShow;
        private string _type;
        private string _id;

        [DataMember(Name = "name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// A separate display form of the name; when it is null, a caller has only Name to fall
        /// back on.
        /// </summary>
        [DataMember(Name = "name_show")]
        public string NameShow
        {
            get { return _nameShow; }
            set { _nameShow = value; }
        }

        [DataMember(Name = "type")]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [DataMember(Name = "id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
