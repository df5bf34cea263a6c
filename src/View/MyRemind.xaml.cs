/*
 * Shows two notification lists in a pivot: replies to the user and mentions of the user, backed by
 * FavoLikeViewModel's ReplyMeList and AtMeList. When the page opens, each list is loaded only if
 * it is empty. Refresh reloads the list on the pivot's current tab. Taps and menu items build a
 * ThreadListModel or PostListModel and hand it to the view model's navigation commands. The
 * "NoReplyMe" and "NoAtMe" messages reveal the empty-list prompts.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using VelvoLio.ViewModel;
using VelvoLio.Model.SubModel;
using GalaSoft.MvvmLight.Messaging;
using VelvoLio.Utility;

namespace VelvoLio.View
{
    public partial class MyRemind : PhoneApplicationPage
    {
        public MyRemind()
        {
            InitializeComponent();
            // Each prompt is set to opacity 1 whatever bool arrives, and nothing in this page sets
            // it back to 0.
            Messenger.Default.Register<bool>(this, "NoReplyMe", b => ReplyPrompt.Opacity = 1);
            Messenger.Default.Register<bool>(this, "NoAtMe", b => AtPrompt.Opacity = 1);
        }
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            
            // Returning right after the redirect skips the list loading below.
            if (App.IsTombstone)
            {
                GlobalNavigationService.SafylyToMainPage();
                App.IsTombstone = false;
                return;
            }

            // Loading only when a list is empty keeps the items already fetched when the user
            // comes back to this page; "<= 0" is simply the empty test.
            if (ViewModelLocator.Instance.FavoLikeViewModel.ReplyMeList.Count <= 0)
            {
                ViewModelLocator.Instance.FavoLikeViewModel.ReplyMe("1");
            }
            if (ViewModelLocator.Instance.FavoLikeViewModel.AtMeList.Count <= 0)
            {
                ViewModelLocator.Instance.FavoLikeViewModel.AtMe("1");
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Index 0 refreshes the replies tab and index 1 the mentions tab; any other index
            // refreshes nothing.
            if(pivot.SelectedIndex==0)
            {
                ViewModelLocator.Instance.FavoLikeViewModel.GetReplyMeCmd.Execute(null);
            }
            else if(pivot.SelectedIndex==1)
            {
                ViewModelLocator.Instance.FavoLikeViewModel.GetAtMeCmd.Execute(null);
            }
        }

        private void theme_Click(object sender, RoutedEventArgs e)
        {
            ReplyListModel model = (sender as MenuItem).DataContext as ReplyListModel;
            
            // Only Title and Id are filled in, with Id taken from the reply's ThreadId; the
            // forum-detail command gets this partial model.
            ThreadListModel tModel = new ThreadListModel();
            tModel.Title = model.Title;
            tModel.Id = model.ThreadId;
            ViewModelLocator.Instance.FavoLikeViewModel.ToForumDetailPageCommand.Execute(tModel);
        }

        private void see_Click(object sender, RoutedEventArgs e)
        {
            ReplyListModel model = (sender as MenuItem).DataContext as ReplyListModel;
            if (model != null)
            {
                // ThemeId and ReplyForum are both set before the command runs, so the floor page
                // has the thread and the post it needs.
                ViewModelLocator.Instance.FavoLikeViewModel.ThemeId = model.ThreadId;
                PostListModel pModel = new PostListModel();
                // When Type is "1" the post id comes from QuotePId; any other Type uses the
                // reply's own PostId.
                if (model.Type == "1")
                {
                    pModel.Id = model.QuotePId;
                }
                else
                {
                    pModel.Id = model.PostId;
                }
                ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum = pModel;
                ViewModelLocator.Instance.FavoLikeViewModel.ToFloorPageCommand.Execute(null);
                
            }
        }

        private void Grid_Tap(object sender, GestureEventArgs e)
        {
            // Grid_Tap reads list2's selection and StackPanel_Tap reads listReply's; both open the
            // same thread-detail view with Title and ThreadId.
            ReplyListModel model = list2.SelectedItem as ReplyListModel;
            if (model != null)
            {
                ThreadListModel tModel = new ThreadListModel();
                tModel.Title = model.Title;
                tModel.Id = model.ThreadId;
                ViewModelLocator.Instance.FavoLikeViewModel.ToForumDetailPageCommand.Execute(tModel);
            }
        }

        private void StackPanel_Tap(object sender, GestureEventArgs e)
        {
            ReplyListModel model = listReply.SelectedItem as ReplyListModel;
            if (model != null)
            {
                ThreadListModel tModel = new ThreadListModel();
                tModel.Title = model.Title;
                tModel.Id = model.ThreadId;
                ViewModelLocator.Instance.FavoLikeViewModel.ToForumDetailPageCommand.Execute(tModel);
            }
        }




    }
}
