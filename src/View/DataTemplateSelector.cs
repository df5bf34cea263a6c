/*
 * Makes a content control pick its own template: each time Content changes, the new content is
 * passed to SelectTemplate and the result becomes ContentTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelvoLio.View
{
    public abstract class DataTemplateSelector : ContentControl
    {
        public virtual DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The base returns null, so a subclass must override this for any template to apply.
            return null;
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            this.ContentTemplate = SelectTemplate(newContent, this);
        }
    }
}
