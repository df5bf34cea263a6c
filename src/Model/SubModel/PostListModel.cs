/*
 * Maps one post from serialized data and raises PropertyChanged whenever any field is set, so
 * bound views refresh. The fields are id, title, floor and time, an AuthorModel, an array of
 * ContentModel pieces, and the vote and sub-post fields. Scalar fields stay as strings, so Floor,
 * Time and SubPostNumber need parsing before they are used as numbers or dates. Each setter
 * assigns the field before raising the event, and it raises the event on every assignment,
 * including one with an unchanged value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using System.Runtime.Serialization;
using System.ComponentModel;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class PostListModel : INotifyPropertyChanged
    {
        private string _id;
        private string _title;
        private string _floor;
        private string _time;
        private AuthorModel _author;
        private ContentModel[] _content;
        private string _voteCrypt;
        private string _isVote;
        private string _subPostNumber;
        
        [DataMember(Name = "id")]
        public string Id
        {
            get { return _id; }
            set 
            {
                _id = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Id"));
                }
            }
        }

        [DataMember(Name = "title")]
        public string Title
        {
            get { return _title; }
            set 
            {
                _title = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Title"));
                }
            }
        }

        /// <summary>
        /// The floor number arrives as text, so comparing strings puts "10" before "2"; parse the
        /// values before ordering posts.
        /// </summary>
        [DataMember(Name = "floor")]
        public string Floor
        {
            get { return _floor; }
            set 
            {
                _floor = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Floor"));
                }
            }
        }

        [DataMember(Name = "time")]
        public string Time
        {
            get { return _time; }
            set 
            {
                _time = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Time"));
                }
            }
        }

        /// <summary>
        /// Replacing Author raises a change for "Author" only; edits made inside the AuthorModel
        /// instance raise nothing from this class.
        /// </summary>
        [DataMember(Name = "author")]
        public AuthorModel Author
        {
            get { return _author; }
            set
            {
                _author = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Author"));
                }
            }
        }

        /// <summary>
        /// The post body as ContentModel pieces in input order, possibly null or empty. Changing an
        /// element of the array raises no event here; only assigning a new array does.
        /// </summary>
        [DataMember(Name = "content")]
        public ContentModel[] Content
        {
            get { return _content; }
            set
            {
                _content = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Content"));
                }
            }
        }

        /// <summary>
        /// VoteCrypt and IsVote are kept as received; nothing here checks or decodes them.
        /// </summary>
        [DataMember(Name = "vote_crypt")]
        public string VoteCrypt
        {
            get { return _voteCrypt; }
            set
            {
                _voteCrypt = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("VoteCrypt"));
                }
            }
        }

        [DataMember(Name = "is_vote")]
        public string IsVote
        {
            get { return _isVote; }
            set
            {
                _isVote = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsVote"));
                }
            }
        }

        [DataMember(Name = "sub_post_number")]
        public string SubPostNumber
        {
            get { return _subPostNumber; }
            set
            {
                _subPostNumber = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SubPostNumber"));
                }
            }
        }

        /// <summary>
        /// Not a data member; listeners are attached after the object exists and are not part of
        /// its serialized form.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
