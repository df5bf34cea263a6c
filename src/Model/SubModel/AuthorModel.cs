/*
 * Describes an author record: name and display name, type, id, portrait, level and like status,
 * each a string under its own serialized name. It has no change notification, so bindings show the
 * values present when they first read them.
 */
using System.Runtime.Serialization;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class AuthorModel
    {
        // 用户名
        private string _name;
        /// <summary>
        /// Read from "name_show", separately from "name", so the two values can differ.
        /// </summary>
        private string _nameShow;
        // 类型
        private string _type;
        // 用户Id
        private string _id;
        // 头像
        private string _portrait;
        private string levelId;
        private string isLike;

        public AuthorModel() {}
        
        [DataMember(Name = "name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        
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

        [DataMember(Name = "portrait")]
        public string Portrait
        {
            get { return _portrait; }
            set { _portrait = value; }
        }

        /// <summary>
        /// The level is kept as a string, so any numeric use needs parsing by the caller.
        /// </summary>
        [DataMember(Name = "level_id")]
        public string LevelId
        {
            get { return levelId; }
            set { levelId = value; }
        }

        /// <summary>
        /// Read from "is_like" as text, not a bool, so comparisons must match the exact string
        /// received.
        /// </summary>
        [DataMember(Name = "is_like")]
        public string IsLike
        {
            get { return isLike; }
            set { isLike = value; }
        }
    }
}
