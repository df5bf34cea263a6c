/*
 * Maps a single forum's details from serialized data: id, name, two flag-like strings, and an
 * array of GoodClassifyModel entries read from "good_classify". The serializer fills the array
 * from the nested list. When the key is missing the array stays null, so callers must check it
 * before iterating.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using System.Runtime.Serialization;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class ForumModel
    {
        private string _id;
        private string _name;
        private string _isExists;
        private string _isLike;
        private GoodClassifyModel[] _goodClassify;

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

        [DataMember(Name = "is_exists")]
        public string IsExists
        {
            get { return _isExists; }
            set { _isExists = value; }
        }

        [DataMember(Name = "is_like")]
        public string IsLike
        {
            get { return _isLike; }
            set { _isLike = value; }
        }

        /// <summary>
        /// May be null or empty; element order follows the incoming list.
        /// </summary>
        [DataMember(Name = "good_classify")]
        public GoodClassifyModel[] GoodClassify
        {
            get { return _goodClassify; }
            set { _goodClassify = value; }
        }
    }
}
