/*
 * Shows the user's favourite bars and sends its gestures to the shared FavoLikeViewModel from
 * ViewModelLocator. The "NoMyBar" message shows or hides the empty-list prompt. Pull-to-refresh
 * reloads the list, a tap opens the bar's theme page, and a context menu item deletes a bar. After
 * a tombstone restore, the page goes to the main page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using VelvoLio.Utility;
using VelvoLio.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using VelvoLio.Model.SubModel;
using Telerik.Windows.Controls;

namespace VelvoLio.View
{
    public partial class MyBarPage : PhoneApplicationPage
    {
        public MyBarPage()
        {
            InitializeComponent();
            RegisterMessage();
        }

        /// <summary>
        /// A true message shows tbPrompt at opacity 1 and a false one hides it at opacity 0; the
        /// prompt keeps its place in the layout either way.
        /// </summary>
        private void RegisterMessage()
        {
            Messenger.Default.Register<bool>(this, "NoMyBar", b => 
            {
                if (b)
                {
                    tbPrompt.Opacity = 1;
                }
                else
                {
                    tbPrompt.Opacity = 0;
                }
            });
        }
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // After a tombstone restore the user is sent to the main page, and the flag is cleared
            // so later navigations aren't redirected.
            if (App.IsTombstone)
            {
                GlobalNavigationService.SafylyToMainPage();
                App.IsTombstone = false;
            }
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The tapped menu item carries the row's ForumListModel as its DataContext; that
            // model's Id, Name and FavoType tell the view model which bar to delete.
            ForumListModel model = (sender as MenuItem).DataContext as ForumListModel;
            ViewModelLocator.Instance.FavoLikeViewModel.DeleteForum(model.Id, model.Name, model.FavoType);
        }

        /// <summary>
        /// Pull-to-refresh; the result of GetFavoLikeBar is passed on so the list stops its loading
        /// indicator with that outcome.
        /// </summary>
        private async void ListMyBar_RefreshRequested(object sender, EventArgs e)
        {
            bool b = await ViewModelLocator.Instance.FavoLikeViewModel.GetFavoLikeBar("1");
            ListMyBar.StopPullToRefreshLoading(b);
        }

        private void ListMyBar_ItemTap(object sender, ListBoxItemTapEventArgs e)
        {
            // The list's current selection is read rather than the event args; when nothing is
            // selected the cast gives null and the tap does nothing.
            ForumListModel model = ListMyBar.SelectedItem as ForumListModel;
            if (model != null)
            {
                ViewModelLocator.Instance.FavoLikeViewModel.ToThemePageCommand.Execute(model.Name);
            }
        }
    }
}
