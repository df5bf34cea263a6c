/*
 * Shared status block for the response models: error code and message, two time values and a log
 * id. Each setter stores the value and then raises PropertyChanged with the property name, so
 * handlers on this event see status updates. Every value stays a string, so callers compare or
 * parse it themselves.
 */
using System.Runtime.Serialization;
using System.ComponentModel;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class BaseModel : INotifyPropertyChanged
    {
        // 错误代码
        private string _errorCode;
        private string _errorMsg;
        // 时间
        private string _time;
        private string _cTime;
        // logId
        private string _logId;

        /// <summary>
        /// Null until a handler subscribes. The setters raise it after storing the value, even if
        /// the value is unchanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stored as text; nothing here treats any particular code as success or failure.
        /// </summary>
        [DataMember(Name="error_code")]
        public string ErrorCode
        {
            get { return _errorCode; }
            set 
            { 
                this._errorCode = value; 
                if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("ErrorCode"));}
            }
        }

        [DataMember(Name="error_msg")]
        public string ErrorMsg
        {

            get { return _errorMsg;}
            set 
            { 
                _errorMsg = value; 
                if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("ErrorMsg"));}
            }
        }

        [DataMember(Name="time")]
        public string Time
        {
            get { return _time; }
            set 
            { 
                _time = value; 
                if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Time"));}
            }
        }

        /// <summary>
        /// Read from "ctime", separately from Time; neither value is parsed into a date here.
        /// </summary>
        [DataMember(Name="ctime")]
        public string CTime
        {
            get { return _cTime; }  
            set 
            { 
                _cTime = value; 
                if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("CTime"));}
            }
        }

        [DataMember(Name="logid")]
        public string LogId
        {
            get { return _logId; }
            set 
            { 
                _logId = value; 
                if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("LogId"));}
            }
        }
    }
}
