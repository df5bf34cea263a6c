/*
 * Response carrying one page of users: PageModel paging data and a UserModel array from
 * "user_list", alongside the BaseModel status fields.
 */
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    [DataContract]
    public class ConcernModel : Model.SubModel.BaseModel
    {
        private Model.SubModel.PageModel _page;
        private Model.SubModel.UserModel[] _userList;

        public ConcernModel() {}

        [DataMember(Name="page")]
        public Model.SubModel.PageModel Page
        {
            get { return _page; }
            set { _page = value; }
        }

        /// <summary>
        /// Elements keep the order they arrive in; the array stays null if "user_list" is absent.
        /// </summary>
        [DataMember(Name="user_list")]
        public Model.SubModel.UserModel[] UserList
        {
            get { return _userList; }
            set { _userList = value; }
        }
    }
}
