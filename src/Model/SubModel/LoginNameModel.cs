/*
 * Holds a user name and password as plain strings; with no data contract attributes, no serialized
 * key names are fixed here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;



namespace VelvoLio.Model.SubModel
{
    public class LoginNameModel
    {
        private string _userName;
        private string _password;

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
    }
}
