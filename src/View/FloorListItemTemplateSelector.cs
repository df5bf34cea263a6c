/*
 * Chooses the template for a floor list row from the post's author, and runs each time the row's
 * content changes. A non-empty Author.Portrait gives HeaderTemplate; otherwise NomalTemplate is
 * used.
 */
#region   using manespace...
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using VelvoLio.Model.SubModel;
#endregion
namespace VelvoLio.View
{
   public class FloorListItemTemplateSelector:DataTemplateSelector
   {
       public DataTemplate HeaderTemplate { get; set; }
       public DataTemplate NomalTemplate { get; set; }
       public override DataTemplate SelectTemplate(object item, DependencyObject container)
       {
           PostListModel model=item as PostListModel;
           //如果作者有头像则是楼主模板
           if (string.IsNullOrEmpty(model.Author.Portrait))
           {
               // Example: Portrait null or "" takes this branch.
               return this.NomalTemplate;
           }
           return this.HeaderTemplate;
       }
   }
}
