/*
 * Plain holder for five user strings: ClientID, TBS, BDUSS, UID and UserName. It has no data
 * contract and no change notification. Values are copied in by callers, and bound views are not
 * told when they change.
 */
namespace VelvoLio.Model
{
    /// <summary>
    /// 下载订阅和收藏时需要缓存的用户数据
    /// </summary>
    public class UserCacheModel
    {
        private string _clientID;
        private string _tBS;
        private string _bDUSS;
        private string _uID;
        private string _userName;
        public string ClientID
        {
            get { return _clientID; }
            set { _clientID = value; }
        }
        public string TBS
        {
            get { return _tBS; }
            set { _tBS = value; }
        }
        public string BDUSS
        {
            get { return _bDUSS; }
            set { _bDUSS = value; }
        }
        public string UID
        {
            get { return _uID; }
            set { _uID = value; }
        }
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }
    }
}
