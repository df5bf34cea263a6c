/*
 * Settings page that copies saved user preferences into its controls and writes each change
 * straight back. On navigation it reads StorageSettings to set two toggle switches, their on/off
 * labels and two pickers. After that, the switch and picker handlers store every new value at
 * once, so there is no separate save step. Tapping the clear-cache text asks for confirmation and
 * then forces three cached StorageSettings entries to refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using VelvoLio.Utility;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;

namespace VelvoLio.View
{
    public partial class Set : PhoneApplicationPage
    {
        public Set()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Values are read on every navigation, so changes made elsewhere appear when the page
            // is shown again. If setting IsChecked raises the Checked or Unchecked handler, that
            // handler only stores the value just read.
            if(StorageSettings.PhotoDisplay.Value)
            {
                PhotoDisplaySwitch.IsChecked = true;
                PhotoDisplayShow.Text = "开";
            }
            else
            {
                PhotoDisplaySwitch.IsChecked = false;
                PhotoDisplayShow.Text = "关";
            }
            if (StorageSettings.ContentPicDisplay.Value)
            {
                ContentPicSwitch.IsChecked = true;
                ContentPicShow.Text = "开";
            }
            else
            {
                ContentPicSwitch.IsChecked = false;
                ContentPicShow.Text = "关";
            }
            // The pickers store their selected position rather than a display value, so each
            // stored number maps to item order in the markup, with 0 as the first item.
            fzPicker.SelectedIndex = StorageSettings.ContentFontSize.Value;
            qualityPicker.SelectedIndex = StorageSettings.UploadQuality.Value;
        }

        private void ContentPicSwitch_Checked(object sender, RoutedEventArgs e)
        {
            StorageSettings.ContentPicDisplay.Value = true;
            ContentPicShow.Text = "开";
        }

        private void ContentPicSwitch_Unchecked(object sender, RoutedEventArgs e)
        {
            StorageSettings.ContentPicDisplay.Value = false;
            ContentPicShow.Text = "关";
        }

        private void PhotoDisplaySwitch_Checked(object sender, RoutedEventArgs e)
        {
            StorageSettings.PhotoDisplay.Value = true;
            PhotoDisplayShow.Text = "开";
        }

        private void PhotoDisplaySwitch_Unchecked(object sender, RoutedEventArgs e)
        {
            StorageSettings.PhotoDisplay.Value = false;
            PhotoDisplayShow.Text = "关";
        }

        private void fzPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any exception thrown while storing the index is caught and dropped, so a selection
            // change never shows an error.
            try
            {
                StorageSettings.ContentFontSize.Value = fzPicker.SelectedIndex;
            }
            catch (Exception)
            {
            }
        }

        private void qualityPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                StorageSettings.UploadQuality.Value = qualityPicker.SelectedIndex;
            }
            catch (Exception)
            {
            }
        }

        private void TextBlock_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            var result = MessageBox.Show("是否清除缓存？", "提示", MessageBoxButton.OKCancel);

            // Cancel leaves every cache as it is. Only OK refreshes the three entries and shows
            // the toast, whose title is empty.
            if (result == MessageBoxResult.OK)
            {
                StorageSettings.FavLikeBar.ForceRefresh();
                StorageSettings.MyProfile.ForceRefresh();
                StorageSettings.OtherPersonData.ForceRefresh();

                Utilities.ShowToastPrompt("", "清除缓存成功");
            }
        }
    }
}
