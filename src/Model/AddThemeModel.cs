/*
 * Response shape for adding a theme: the shared BaseModel status fields plus one InfoModel read
 * from "info", left null when that member is absent.
 */
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    [DataContract]
    public class AddThemeModel : Model.SubModel.BaseModel
    {
        private Model.SubModel.InfoModel _info;

        public AddThemeModel() {}

        [DataMember(Name="info")]
        public Model.SubModel.InfoModel Info
        {
            get { return _info; }
            set { _info = value; }
        }
    }
}
