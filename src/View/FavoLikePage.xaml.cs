/*
 * Code-behind for a page built from its XAML layout; the constructor only calls
 * InitializeComponent, and the list's tap and refresh handlers run no code.
 */
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace VelvoLio.View
{
    public partial class FavoLikePage : PhoneApplicationPage
    {
        public FavoLikePage()
        {
            InitializeComponent();
        }

        private void ListFavLikeBar_ItemTap(object sender, ListBoxItemTapEventArgs e)
        {
            
        }

        private void ListFavLikeBar_RefreshRequested(object sender, EventArgs e)
        {
            
        }
    }
}
