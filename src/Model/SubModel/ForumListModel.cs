/*
 * Maps one forum entry from serialized data, reading id, name, level_id, is_like and favo_type
 * into string properties. Flags such as IsLike and numbers such as LevelId stay as text, so
 * callers compare or parse the strings themselves. An absent key leaves its property null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using System.Runtime.Serialization;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class ForumListModel
    {
        private string _id;
        private string _name;
        private string _levelId;
        private string _isLike;
        private string _favoType;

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

        [DataMember(Name = "level_id")]
        public string LevelId
        {
            get { return _levelId; }
            set { _levelId = value; }
        }

        /// <summary>
        /// Text, not bool, so a check for a liked forum must compare against the exact string sent.
        /// </summary>
        [DataMember(Name = "is_like")]
        public string IsLike
        {
            get { return _isLike; }
            set { _isLike = value; }
        }

        [DataMember(Name = "favo_type")]
        public string FavoType
        {
            get { return _favoType; }
            set { _favoType = value; }
        }
    }
}
