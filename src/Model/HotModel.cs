/*
 * Response holding the BaseModel status fields and an array of HotListModel items read from
 * "hotlist", which has no underscore, unlike the other list names.
 */
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    [DataContract]
    public class HotModel : Model.SubModel.BaseModel
    {
        private Model.SubModel.HotListModel[] _hotList;

        public HotModel() {}

        [DataMember(Name="hotlist")]
        public Model.SubModel.HotListModel[] HotList
        {
            get { return _hotList; }
            set { _hotList = value; }
        }
    }
}
