/*
 * Response with the BaseModel status fields and an "info" member read as an array of InfoModel,
 * the same shape FavoLikeModel uses for that name.
 */
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    [DataContract]
    public class LikeModel : Model.SubModel.BaseModel
    {
        private Model.SubModel.InfoModel[] _info;

        public LikeModel() {}

        [DataMember(Name="info")]
        public Model.SubModel.InfoModel[] Info
        {
            get { return _info; }
            set { _info = value; }
        }
    }
}
