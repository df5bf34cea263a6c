using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace VelvoLio.Utility
{
    public static class ExtensionClass
    {
        /// <summary>
        /// Returns the visual ancestors of this node.
        /// </summary>
        public static IEnumerable<FrameworkElement> GetVisualAncestors(this FrameworkElement node)
        {
            // The node itself is excluded; ancestors are yielded lazily, nearest first.
            FrameworkElement visualParent = GetVisualParent(node);
            // Stops at the first parent that is not a FrameworkElement.
            while (visualParent != null)
            {
                yield return visualParent;
                visualParent = GetVisualParent(visualParent);
            }
        }

        /// <summary>
        /// Returns the visual parent of this node.    
        /// </summary>
        public static FrameworkElement GetVisualParent(this FrameworkElement node)
        {
            try
            {
                // Any exception from the lookup is swallowed and reported as null.
                return VisualTreeHelper.GetParent(node) as FrameworkElement;
            }
            catch (Exception)
            {
            }

            return null;
        }
    }
}
