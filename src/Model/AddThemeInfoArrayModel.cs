/*
 * Data contract that adds only the "info" array, read into Info as InfoModel items, to the fields
 * inherited from BaseModel.
 */
using VelvoLio.Model.SubModel;
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    /// <summary>
    /// 添加到贴吧列表后返回模型，方便泛型拷贝方法
    /// </summary>
    [DataContract]
    public class AddThemeInfoArrayModel : BaseModel
    {
        private InfoModel[] _info;
        [DataMember(Name = "info")]
        public InfoModel[] Info
        {
            get { return _info; }
            set { _info = value; }
        }
    }
}
