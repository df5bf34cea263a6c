/*
 * Login response: an AntiModel, a UserModel and an "info" member read as a string array, on top of
 * the BaseModel status fields.
 */
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    [DataContract]
    public class LoginModel : Model.SubModel.BaseModel
    {
        private Model.SubModel.AntiModel _anti;
        private Model.SubModel.UserModel _user;
        private string[] _info;       

        public LoginModel() {}

        [DataMember(Name="anti")]
        public Model.SubModel.AntiModel Anti
        {
            get { return _anti; }
            set { _anti = value; }
        }

        [DataMember(Name="user")]
        public Model.SubModel.UserModel User
        {
            get { return _user; }
            set { _user = value; }
        }

        /// <summary>
        /// A fixed-length string array here, while RegisterModel reads the same name into a
        /// List&lt;string&gt; that can grow or shrink after loading.
        /// </summary>
        [DataMember(Name="info")]
        public string[] Info
        {
            get { return _info; }
            set { _info = value; }
        }
    }
}
