/*
 * Shows another user's profile and lets the user follow or unfollow them through
 * PersonalDataViewModel. When "PersonalSuccess" arrives with true, the first app bar button is
 * shown with a label and icon that follow HasConcerned. A click reads that label back to choose
 * the action. On a new navigation, the "Name" query parameter fills in the user name before the
 * profile data arrives.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using VelvoLio.Utility;
using VelvoLio.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Shell;

namespace VelvoLio.View
{
    public partial class PersonalDataPage : PhoneApplicationPage
    {
        public PersonalDataPage()
        {
            InitializeComponent();
            RegisterMessage();
        }

        private void RegisterMessage()
        {
            // A false message changes nothing, so the app bar keeps its previous visibility and
            // button state.
            Messenger.Default.Register<bool>(this, "PersonalSuccess", b =>
            {
                if (b)
                {
                    this.ApplicationBar.IsVisible = true;
                    ApplicationBarIconButton btn = this.ApplicationBar.Buttons[0] as ApplicationBarIconButton;
                    // Only the exact string "0" gets the follow label and concern icon; any other
                    // value, null included, gets the unfollow label and icon.
                    if (ViewModelLocator.Instance.PersonalDataViewModel.OtherPersonalData.User.HasConcerned == "0")
                    {
                        btn.Text = "关注";
                        btn.IconUri = new Uri("/Images/concern.png", UriKind.Relative);
                    }
                    else
                    {
                        btn.Text = "取消关注";
                        btn.IconUri = new Uri("/Images/unconcern.png", UriKind.Relative);
                    }
                }
            });
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (App.IsTombstone)
            {
                GlobalNavigationService.SafylyToMainPage();
                App.IsTombstone = false;
                return;
            }

            // Back navigations skip this step, so txtUserName keeps the text it already had.
            if (e.NavigationMode == NavigationMode.New)
            {
                if (this.NavigationContext.QueryString.ContainsKey("Name"))
                {
                    string name = this.NavigationContext.QueryString["Name"];
                    this.txtUserName.Text = name;
                }
            }
        }
        /// <summary>
        /// 关注
        /// </summary>
        private void btnConcern_Click(object sender, EventArgs e)
        {
            ApplicationBarIconButton btn = this.ApplicationBar.Buttons[0] as ApplicationBarIconButton;
            // The button label holds the follow state: the unfollow label calls Concern(false) and
            // any other label calls Concern(true), so these strings must match the ones set in
            // RegisterMessage.
            if (btn.Text == "取消关注")
            {
                ViewModelLocator.Instance.PersonalDataViewModel.Concern(false);
            }
            else
            {
                ViewModelLocator.Instance.PersonalDataViewModel.Concern(true);
            }
        }
    }
}
