/*
 * Groups two sets of serialized fields in one type: VCodeMD5 with VCodePicUrl, and a picture
 * record with PicId, Width, Height and PicUrl. All six are strings, and any of them may be null
 * when the incoming data lacks its key. Code that reads one set should not expect the other to be
 * filled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using System.Runtime.Serialization;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class InfoModel
    {
        private string _vCodeMD5;
        private string _vCodePicUrl;
        private string _picId;
        private string _width;
        private string _height;
        private string _picUrl;

        [DataMember(Name = "vcode_md5")]
        public string VCodeMD5
        {
            get { return _vCodeMD5; }
            set { _vCodeMD5 = value; }
        }

        [DataMember(Name = "vcode_pic_url")]
        public string VCodePicUrl
        {
            get { return _vCodePicUrl; }
            set { _vCodePicUrl = value; }
        }

        [DataMember(Name = "pic_id")]
        public string PicId
        {
            get { return _picId; }
            set { _picId = value; }
        }

        /// <summary>
        /// Width and Height are text, so layout code must parse them before using them as sizes.
        /// </summary>
        [DataMember(Name = "width")]
        public string Width
        {
            get { return _width; }
            set { _width = value; }
        }

        [DataMember(Name = "height")]
        public string Height
        {
            get { return _height; }
            set { _height = value; }
        }

        [DataMember(Name = "pic_url")]
        public string PicUrl
        {
            get { return _picUrl; }
            set { _picUrl = value; }
        }
    }
}
