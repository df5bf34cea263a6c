/*
 * Holds the vcode, tbs, posting and forbid values that several responses embed under "anti", all
 * kept as strings. Only NeedVCode, VCodeMd5 and VCodePicUrl raise PropertyChanged, so a view bound
 * to them updates when they are set. Tbs, IfPost, IfPosta, ForbidFlag and ForbidInfo change
 * without any notice.
 */
using System.Runtime.Serialization;
using System.ComponentModel;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class AntiModel : INotifyPropertyChanged
    {
        private string _needVCode;
        private string _vCodeMd5;
        private string _vCodePicUrl;
        private string _tbs;
        private string _ifPost;
        private string _ifPosta;
        private string _forbidFlag;
        private string _forbidInfo;

        /// <summary>
        /// Raised on every set of the three vcode properties, even when the new value equals the
        /// old one. It is null while no handler is attached, which is why each setter checks it
        /// before calling.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public AntiModel() {}

        /// <summary>
        /// Stored as the raw string from "need_vcode"; no conversion to a flag happens here.
        /// </summary>
        [DataMember(Name="need_vcode")]
        public string NeedVCode
        {
            get { return _needVCode; }
            set 
            { 
                _needVCode = value; 
                if (PropertyChanged != null) {PropertyChanged(this, new PropertyChangedEventArgs("NeedVCode"));}
            }
        }

        [DataMember(Name="vcode_md5")]
        public string VCodeMd5
        {
            get { return _vCodeMd5; }
            set 
            { 
                _vCodeMd5 = value; 
                if (PropertyChanged != null) {PropertyChanged(this, new PropertyChangedEventArgs("VCodeMd5"));}
            }
        }

        [DataMember(Name="vcode_pic_url")]
        public string VCodePicUrl
        {
            get { return _vCodePicUrl; }
            set 
            { 
                _vCodePicUrl = value; 
                if (PropertyChanged != null) {PropertyChanged(this, new PropertyChangedEventArgs("VCodePicUrl"));}
            }
        }

        /// <summary>
        /// Plain property with no change event, so setting it after a view has bound to it leaves
        /// the view showing the old value; the same holds for the four properties below.
        /// </summary>
        [DataMember(Name="tbs")]
        public string Tbs
        {
            get { return _tbs; }
            set { _tbs = value; }
        }

        [DataMember(Name="ifpost")]
        public string IfPost
        {
            get { return _ifPost; }
            set { _ifPost = value; }
        }

        [DataMember(Name="ifposta")]
        public string IfPosta
        {
            get { return _ifPosta; }
            set { _ifPosta = value; }
        }

        [DataMember(Name="forbid_flag")]
        public string ForbidFlag
        {
            get { return _forbidFlag; }
            set { _forbidFlag = value; }
        }

        [DataMember(Name="forbid_info")]
        public string ForbidInfo
        {
            get { return _forbidInfo; }
            set { _forbidInfo = value; }
        }
    }
}
