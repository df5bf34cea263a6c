/*
 * Holds paging state read from serialized data and reports each change through
 * INotifyPropertyChanged, so a bound view updates whenever a property is set. Every value is a
 * string, including page numbers, counts and the has_more/has_prev flags. Callers that step
 * through pages must parse CurrentPage and TotalPage and write the new value back as text. Each
 * setter stores the value first and only then raises PropertyChanged with the property's own name,
 * so a handler that reads the property sees the new value.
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
    public class PageModel : INotifyPropertyChanged
    {
        private string _pageSize;
        private string _offset;
        /// <summary>
        /// CurrentPage and TotalPage start as "1" for an object made with new; whether these
        /// defaults survive deserialization depends on whether the serializer runs field
        /// initializers.
        /// </summary>
        private string _currentPage = "1";
        private string _totalCount;
        private string _totalPage = "1";
        private string _hasMore;
        private string _hasPrev;
        
        [DataMember(Name = "page_size")]
        public string PageSize
        {
            get { return _pageSize; }
            set 
            {
                _pageSize = value;
                // Raised on every assignment, even one that stores the same value, and skipped
                // when no handler is attached.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PageSize"));
                }
            }
        }

        [DataMember(Name = "offset")]
        public string Offset
        {
            get { return _offset; }
            set
            {
                _offset = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Offset"));
                }
            }
        }

        [DataMember(Name = "current_page")]
        public string CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("CurrentPage"));
                }
            }
        }

        [DataMember(Name = "total_count")]
        public string TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TotalCount"));
                }
            }
        }

        [DataMember(Name = "total_page")]
        public string TotalPage
        {
            get { return _totalPage; }
            set
            {
                _totalPage = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TotalPage"));
                }
            }
        }

        [DataMember(Name = "has_more")]
        public string HasMore
        {
            get { return _hasMore; }
            set
            {
                _hasMore = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("HasMore"));
                }
            }
        }

        [DataMember(Name = "has_prev")]
        public string HasPrev
        {
            get { return _hasPrev; }
            set
            {
                _hasPrev = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("HasPrev"));
                }
            }
        }

        /// <summary>
        /// Not a data member, so serialization ignores it, and handlers attached to one instance
        /// are not part of its serialized form.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
