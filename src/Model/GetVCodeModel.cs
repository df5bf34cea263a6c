/*
 * Response that carries only an AntiModel from "anti" next to the BaseModel status fields, so any
 * vcode data arrives through AntiModel's NeedVCode, VCodeMd5 and VCodePicUrl.
 */
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    [DataContract]
    public class GetVCodeModel : Model.SubModel.BaseModel
    {
        private Model.SubModel.AntiModel _anti;

        public GetVCodeModel() {}

        [DataMember(Name="anti")]
        public Model.SubModel.AntiModel Anti
        {
            get { return _anti; }
            set { _anti = value; }
        }
    }
}
