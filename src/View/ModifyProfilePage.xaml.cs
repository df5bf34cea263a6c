/*
 * Edits the loaded profile's sex and introduction. On arrival the controls are filled from
 * PersonalDataViewModel, except after tombstoning, when the page returns to the main page and
 * clears the flag. Save maps the choices back and calls ModifyProfile.
 */
using System;
using System.Windows.Navigation;
using VelvoLio.Utility;
using VelvoLio.ViewModel;
using Microsoft.Phone.Controls;
using System.Windows;

namespace VelvoLio.View
{
    public partial class ModifyProfilePage : PhoneApplicationPage
    {
        public ModifyProfilePage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (App.IsTombstone)
            {
                GlobalNavigationService.SafylyToMainPage();
                App.IsTombstone = false;
            }
            else
            {
                // Sex "1" selects index 0, and any other value selects index 1; btnSave_Click maps
                // index 0 back to "1" and any other index to "2".
                listSex.SelectedIndex = ViewModelLocator.Instance.PersonalDataViewModel.PersonalData.User.Sex=="1"?0:1;
                txtContent.Text = ViewModelLocator.Instance.PersonalDataViewModel.PersonalData.User.Intro;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            var sex = listSex.SelectedIndex == 0 ? "1" : "2";
            Focus(); 
            ViewModelLocator.Instance.PersonalDataViewModel.ModifyProfile(sex, txtContent.Text);
        }

        private void txtContent_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Selecting all on focus lets typing replace the whole introduction.
            txtContent.SelectAll();
        }
    }
}
