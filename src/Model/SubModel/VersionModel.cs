/*
 * Carries the upgrade notice: a forced-update flag, the new version, its download address, and a
 * reminder and description text. All five values stay strings exactly as the "force_update" and
 * related keys deliver them. The class only stores them and has no change notification, so a view
 * bound to it does not refresh after a later assignment.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Runtime.Serialization;
namespace VelvoLio.Model.SubModel
{
    /// <summary>
    /// 升级提示模型
    /// </summary>
    [DataContract]
 public class VersionModel
    {
     public VersionModel()
     { 
     
     }
     #region 属性名和存储变量

     private string _forceUpdate;
     private string _newVersion;
     private string _newVersionUrl;
     private string _newVersionRemind;
     private string _newVersionDesc;
     /// <summary>
     /// ForceUpdate is text, so a caller compares it with the service's value instead of reading a
     /// bool.
     /// </summary>
     [DataMember(Name = "force_update")]
     public string ForceUpdate
     {
         get { return _forceUpdate; }
         set { _forceUpdate = value; }
     }
     [DataMember(Name = "new_version")]
     public string NewVersion
     {
         get { return _newVersion; }
         set { _newVersion = value; }
     }
     [DataMember(Name = "new_version_url")]
     public string NewVersionUrl
     {
         get { return _newVersionUrl; }
         set { _newVersionUrl = value; }
     }
     [DataMember(Name = "new_version_remind")]
     public string NewVersionRemind
     {
         get { return _newVersionRemind; }
         set { _newVersionRemind = value; }
     }
     [DataMember(Name = "new_version_desc")]
     public string NewVersionDesc
     {
         get { return _newVersionDesc; }
         set { _newVersionDesc = value; }
     }
     #endregion
    }
}
