/*
 * A string property over a private field, filled from and written to the serialized key
 * "client_id" by a data contract serializer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


using System.Runtime.Serialization;

namespace VelvoLio.Model.SubModel
{
    [DataContract]
    public class ClientModel
    {
        private string _clientId;

        [DataMember(Name = "client_id")]
        public string ClientId
        {
            get { return _clientId; }
            set { _clientId = value; }
        }
    }
}
