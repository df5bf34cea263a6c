/*
 * Upload response: the BaseModel fields plus a single InfoModel under "info", where
 * AddThemeInfoArrayModel holds an array instead.
 */
using VelvoLio.Model.SubModel;
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    /// <summary>
    /// 上传图片后返回的模型
    /// </summary>
    [DataContract]
    public class UploadModel:BaseModel
    {
        private InfoModel _info;
        [DataMember(Name = "info")]
        public InfoModel Info
        {
            get { return _info; }
            set { _info = value; }
        }
        
    }
}
