/*
 * Holds one class entry, an id and a name taken from "class_id" and "class_name", as used in
 * ForumModel.GoodClassify.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using System.Runtime.Serialization;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class GoodClassifyModel
    {
        private string _classId;
        private string _className;

        /// <summary>
        /// The id stays a string even when its value is numeric.
        /// </summary>
        [DataMember(Name = "class_id")]
        public string ClassId
        {
            get { return _classId; }
            set { _classId = value; }
        }

        [DataMember(Name = "class_name")]
        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
        }
    }
}
