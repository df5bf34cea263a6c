/*
 * Describes one piece of content under the serialized keys "type", "text", "src" and "uid", all as
 * strings. Nothing here ties which fields are filled to the value of Type, so readers should
 * expect any of them to be null.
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
    public class ContentModel
    {   
        private string _type;
        private string _text;
        private string _src;
        private string _uid;

        [DataMember(Name = "type")]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [DataMember(Name = "text")]
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Src is stored as given, with no check that it forms a valid address.
        /// </summary>
        [DataMember(Name = "src")]
        public string Src
        {
            get { return _src; }
            set { _src = value; }
        }

        [DataMember(Name = "uid")]
        public string Uid
        {
            get { return _uid; }
            set { _uid = value; }
        }
    }
}
