/*
 * Wraps a DependencyObject so it can be walked as an ILinqTree. Children reads the child count
 * once, on first enumeration, then yields each visual child by index from VisualTreeHelper; Parent
 * returns the visual parent.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace LinqToVisualTree
{
    public class VisualTreeAdapter : ILinqTree<DependencyObject>
    {
        private DependencyObject _item;

        public VisualTreeAdapter(DependencyObject item)
        {
            _item = item;
        }

        public IEnumerable<DependencyObject> Children()
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(_item);

            for (int i = 0; i < childrenCount; i++)
            {
                yield return VisualTreeHelper.GetChild(_item, i);
            }
        }

        public DependencyObject Parent
        {
            get { return VisualTreeHelper.GetParent(_item); }
        }
    }
}
