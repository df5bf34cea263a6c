/*
 * Registration response: an "info" list of strings, an AntiModel and a UserModel beside the
 * BaseModel status fields, with no change events of its own.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace VelvoLio.Model
{
    [DataContract]
    public class RegisterModel : Model.SubModel.BaseModel
    {
        /// <summary>
        /// A List&lt;string&gt; rather than an array, so entries can be added or removed after
        /// loading; it is null when "info" is missing.
        /// </summary>
        private List<string> _info;

        private Model.SubModel.AntiModel _anti;

        private Model.SubModel.UserModel _user;

        public RegisterModel(){}

        [DataMember(Name="info")]
        public List<string> Info
        {
            get { return _info; }
            set { _info = value; }
        }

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
    }
}
