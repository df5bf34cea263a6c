/*
 * Receives the sync response. On top of BaseModel it maps the "client", "version", "config" and
 * "whitelist" keys into nested models and a string array. A key missing from the response leaves
 * its property null, so callers check before use.
 */
using VelvoLio.Model.SubModel;
using System.Runtime.Serialization;

namespace VelvoLio.Model
{
    /// <summary>
    /// 登录后返回模型
    /// </summary>
    [DataContract]
    public class SyncModel : BaseModel
    {
        private ClientModel _client;
        private VersionModel _version;
        private ConfigModel _config;
        private string[] _whiteList;
        [DataMember(Name = "client")]
        public ClientModel Client
        {
            get { return _client; }
            set { _client = value; }
        }
        [DataMember(Name = "version")]
        public VersionModel Version
        {
            get { return _version; }
            set { _version = value; }
        }
        [DataMember(Name = "config")]
        public ConfigModel Config
        {
            get { return _config; }
            set { _config = value; }
        }
        [DataMember(Name = "whitelist")]
        public string[] WhiteList
        {
            get { return _whiteList; }
            set { _whiteList = value; }
        }
    }
}
