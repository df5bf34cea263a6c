/*
 * Holds one user's profile as sent by the service and lets bound views refresh. Each DataMember
 * maps a response key such as "name_show" or "like_forum_num" onto a string property. Every setter
 * stores the value and then raises PropertyChanged with that property's own name, so a binding
 * re-reads it. PortraitUrl is the only property without a DataMember, so it is never read from a
 * response and must be set by other code; until then its getter yields a local fallback image
 * path.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
namespace VelvoLio.Model.SubModel
{
    /// <summary>
    /// Only members marked DataMember take part in serialization, so the keys named below are the
    /// whole wire format of this type.
    /// </summary>
    [DataContract]
    public class UserModel : INotifyPropertyChanged
    {
        /// <summary>
        /// A data contract serializer does not call this constructor when it builds an instance, so
        /// any setup placed here would be missing on deserialized users.
        /// </summary>
        public UserModel()
        {
        }
        #region 属性名和存储变量
        /// <summary>
        /// Every value, including counts such as fans and concerns and flags such as login state,
        /// stays the raw string from the response; callers parse it themselves.
        /// </summary>
        private string _id;
        private string _name;
        private string _bDUSS;
        private string _isLogin;
        private string _nameShow;
        private string _portrait;
        private string _type;
        private string _curScore;
        private string _sex;
        private string _intro;
        private string _likeForumNum;
        private string _conCernNum;
        private string _hasConcerned;
        private string _fansNum;
        /// <summary>
        /// All setters follow the same order: store first, then notify, so a handler reading Id
        /// already sees the new value. The event fires even when the new value equals the old one.
        /// </summary>
        [DataMember(Name = "id")]
        public string Id
        {
            get { return _id; }
            set
            {
                _id = value;
                if (PropertyChanged != null)
                {
                    // The name passed must match the property name exactly, or a binding to Id is
                    // not refreshed.
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Id"));
                }
            }
        }
        [DataMember(Name = "name")]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Name"));
                }
            }
        }
        /// <summary>
        /// The key is the upper-case "BDUSS", unlike the snake_case keys elsewhere; the contract
        /// name must match the response key character for character.
        /// </summary>
        [DataMember(Name = "BDUSS")]
        public string BDUSS
        {
            get { return _bDUSS; }
            set
            {
                _bDUSS = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("BDUSS"));
                }
            }
        }
        /// <summary>
        /// IsLogin is text rather than a bool, so any test compares it against the string the
        /// service sends.
        /// </summary>
        [DataMember(Name = "is_login")]
        public string IsLogin
        {
            get { return _isLogin; }
            set
            {
                _isLogin = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("IsLogin"));
                }
            }
        }
        [DataMember(Name = "name_show")]
        public string NameShow
        {
            get { return _nameShow; }
            set
            {
                _nameShow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("NameShow"));
                }
            }
        }
        [DataMember(Name = "portrait")]
        public string Portrait
        {
            get { return _portrait; }
            set
            {
                _portrait = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Portrait"));
                }
            }
        }
        [DataMember(Name = "type")]
        public string Type
        {
            get { return _type; }
            set
            {
                _type = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Type"));
                }
            }
        }
        [DataMember(Name = "cur_score")]
        public string CurScore
        {
            get { return _curScore; }
            set
            {
                _curScore = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("CurScore"));
                }
            }
        }
        [DataMember(Name = "sex")]
        public string Sex
        {
            get { return _sex; }
            set
            {
                _sex = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Sex"));
                }
            }
        }
        [DataMember(Name = "intro")]
        public string Intro
        {
            get { return _intro; }
            set
            {
                _intro = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Intro"));
                }
            }
        }
        [DataMember(Name = "like_forum_num")]
        public string LikeForumNum
        {
            get { return _likeForumNum; }
            set
            {
                _likeForumNum = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("LikeForumNum"));
                }
            }
        }
        /// <summary>
        /// The field is spelled _conCernNum while the property, the event name and the key use
        /// ConcernNum and "concern_num"; renaming only one side breaks the binding or the mapping.
        /// </summary>
        [DataMember(Name = "concern_num")]
        public string ConcernNum
        {
            get { return _conCernNum; }
            set
            {
                _conCernNum = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("ConcernNum"));
                }
            }
        }
        [DataMember(Name = "has_concerned")]
        public string HasConcerned
        {
            get { return _hasConcerned; }
            set
            {
                _hasConcerned = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("HasConcerned"));
                }
            }
        }
        [DataMember(Name = "fans_num")]
        public string FansNum
        {
            get { return _fansNum; }
            set
            {
                _fansNum = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("FansNum"));
                }
            }
        }
        /// <summary>
        /// Not a data member, so it is never filled from the service response. Deserializing
        /// skips this initializer, so the getter falls back to the same default.
        /// </summary>
        private string _portraitUrl = "/Background.jpg";
        public string PortraitUrl
        {
            // Setting null also brings back the fallback path, because the getter never returns
            // null.
            get { return _portraitUrl ?? "/Background.jpg"; }
            set
            {
                _portraitUrl = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("PortraitUrl"));
                }
            }
        }
        /// <summary>
        /// Stays null until something subscribes, which is why each setter checks it before
        /// invoking.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
