/*
 * User profile response holding a UserModel and an AntiModel. Each setter raises a change event,
 * so bound views refresh when either object is replaced, though edits made inside those objects do
 * not fire it.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    [DataContract]
    public class PersonalDataModel : Model.SubModel.BaseModel, INotifyPropertyChanged
    {
        private Model.SubModel.UserModel _user;
        private Model.SubModel.AntiModel _anti;

        /// <summary>
        /// Declared with new, so it hides BaseModel's event. Because this class lists
        /// INotifyPropertyChanged again, handlers attached through the interface or through this
        /// type get only User and Anti changes, while the inherited ErrorCode, Time and similar
        /// setters raise the base event.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        public PersonalDataModel() {}

        [DataMember(Name="user")]
        public Model.SubModel.UserModel User
        {
            get { return _user; }
            set 
            { 
                _user = value; 
                if (PropertyChanged != null) {PropertyChanged(this, new PropertyChangedEventArgs("User"));}
            }
        }

        [DataMember(Name="anti")]
        public Model.SubModel.AntiModel Anti
        {
            get { return _anti; }
            set 
            { 
                _anti = value; 
                if (PropertyChanged != null) {PropertyChanged(this, new PropertyChangedEventArgs("Anti"));}
            }
        }
    }
}
