/*
 * Hosts the signed-in user's home screen: a pivot whose indexes 0, 1 and 2 show the followed-forum
 * list, the user's own profile and the hot list, plus a search window and an application bar. The
 * bar buttons are built once and re-added by SetDefaultValue on each tab change or return to the
 * page, which also loads the visible tab from the per-UID cache in StorageSettings or from the
 * view models. The selected tab is saved in OnNavigatedFrom and restored in OnNavigatedTo. The
 * back key first closes the search window, then stops the current tab's progress, and only then
 * asks to exit.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Coding4Fun.Phone.Controls;
using VelvoLio.Constans;
using VelvoLio.Model.SubModel;
using VelvoLio.Utility;
using GalaSoft.MvvmLight.Messaging;
using VelvoLio.ViewModel;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace VelvoLio.View
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Created once in the constructor and reused; SetDefaultValue clears the bar and adds back
        /// only the buttons that fit the selected tab.
        /// </summary>
        ApplicationBarIconButton appbarRefresh;
        ApplicationBarIconButton appbarEdit;
        ApplicationBarIconButton appbarSearch;
        public MainPage()
        {
            InitializeComponent();
            RegisterMessage();
            appbarEdit = new ApplicationBarIconButton(new Uri("/Images/edit.png", UriKind.Relative));
            appbarEdit.Text = "编辑资料";
            appbarEdit.Click += appbarEdit_Click;
            appbarRefresh = new ApplicationBarIconButton(new Uri("/Images/refresh.png", UriKind.Relative));
            appbarRefresh.Text = "刷新";
            appbarRefresh.Click += appbarRefresh_Click;
            appbarSearch = new ApplicationBarIconButton(new Uri("/Images/appbarSearch.png", UriKind.Relative));
            appbarSearch.Text = "搜吧";
            appbarSearch.Click += AppbarSearchOnClick;
        }

        private void AppbarSearchOnClick(object sender, EventArgs eventArgs)
        {
            WindowSearch.IsOpen = true;

        }

        private void appbarRefresh_Click(object sender, EventArgs e)
        {
            // Reloads the profile for the cached UID with the same call SetDefaultValue uses when
            // no cached profile exists.
            ViewModelLocator.Instance.PersonalDataViewModel.GetPersonalData(StorageSettings.UserCache.Value.UID, true);
        }

        private void appbarEdit_Click(object sender, EventArgs e)
        {
            GlobalNavigationService.SafylyToModifyProfilePage();
        }

        private void RegisterMessage()
        {
            // A bool sent under the "NoBar" token shows tbPrompt when true and hides it when
            // false. Opacity is changed, not visibility, so the prompt keeps its place in the
            // layout.
            Messenger.Default.Register<bool>(this, "NoBar", b =>
                {
                    if (b)
                    {
                        tbPrompt.Opacity = 1;
                    }
                    else
                    {
                        tbPrompt.Opacity = 0;
                    }
                    
                }
            );
        }

        private void pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each tab change rebuilds the application bar and loads the new tab's data if it is
            // still empty.
            SetDefaultValue();
        }


        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Restores the tab saved in OnNavigatedFrom.
            pivot.SelectedIndex = StorageSettings.SelectIndex.Value;
            if (e.NavigationMode == NavigationMode.New)
            {
                if (!Utilities.CheckNetWorkIsAlivalibe())
                {
                    Utilities.ShowToastPrompt("", "网络异常，请检查网络设置");
                }
                // Removes entries until the back stack is empty, so this page becomes the root and
                // the back key reaches OnBackKeyPress instead of an earlier page.
                while (NavigationService.BackStack.Count() > 0)
                {

                    if (NavigationService.CanGoBack)
                    {
                        GlobalNavigationService.SafelyRemoveBackEntry();
                    }

                }

                // Emptying the list makes the next SetDefaultValue reload tab 0, because it loads
                // only when the list count is zero.
                ViewModelLocator.Instance.FavoLikeViewModel.FavoLikeBarList.Clear();
            }
            else
            {
                // On a return to the page, only the bar is rebuilt and any still-empty tab is
                // filled.
                SetDefaultValue();
            }
            if (ViewModelLocator.Instance.LogRegViewModel.UserName == null || string.IsNullOrEmpty(ViewModelLocator.Instance.LogRegViewModel.UserName))
            {
                // Gives the login view model the cached user name when it has none.
                ViewModelLocator.Instance.LogRegViewModel.UserName = StorageSettings.UserCache.Value.UserName;
            }
        }

        private void ChangeUser_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("切换账户将注销此次登录，是否切换?", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Blanks the cached credentials and discards both view models before login, so the
                // next account starts with no data from this one.
                StorageSettings.UserCache.Value.BDUSS = "";
                StorageSettings.UserCache.Value.UID = "";
                StorageSettings.UserCache.Value.TBS = "";
                ViewModelLocator.ClearFavoLikeViewModel();
                ViewModelLocator.ClearPersonalDataViewModel();
                GlobalNavigationService.SafylyToLogRegPage();
            }
        }

        private void SetDefaultValue()
        {
            // The search button is always first. Tab 1 adds refresh and edit, and tabs 0 and 2
            // keep search alone.
            ApplicationBar.Buttons.Clear();
            ApplicationBar.Buttons.Add(appbarSearch);
            if (pivot.SelectedIndex == 0)
            {
                // Loads only when the list is empty, so switching tabs back and forth does not add
                // the same entries twice.
                if (ViewModelLocator.Instance.FavoLikeViewModel.FavoLikeBarList.Count <= 0)
                {
                    // The cached list is keyed by UID. A present, non-null entry is copied into
                    // the view model; otherwise the list is fetched with GetFavoLikeBar("1").
                    if (StorageSettings.FavLikeBar.Value.ContainsKey(StorageSettings.UserCache.Value.UID) && StorageSettings.FavLikeBar.Value[StorageSettings.UserCache.Value.UID] != null)
                    {
                        // The copy runs later on the UI dispatcher. The progress flag is raised
                        // around it, and an empty cached list shows the prompt.
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                            if (StorageSettings.FavLikeBar.Value[StorageSettings.UserCache.Value.UID].Count <= 0)
                            {
                                tbPrompt.Opacity = 1;
                            }
                            ViewModelLocator.Instance.FavoLikeViewModel.FavoLikeBarProgress = true;
                            foreach (var item in StorageSettings.FavLikeBar.Value[StorageSettings.UserCache.Value.UID])
                            {
                                ViewModelLocator.Instance.FavoLikeViewModel.FavoLikeBarList.Add(item);
                            }
                            ViewModelLocator.Instance.FavoLikeViewModel.FavoLikeBarProgress = false;
                        });
                    }
                    else
                    {
                        ViewModelLocator.Instance.FavoLikeViewModel.GetFavoLikeBar("1");
                    }
                }
            }
            else if (pivot.SelectedIndex == 1)
            {
                ApplicationBar.Buttons.Add(appbarRefresh);
                ApplicationBar.Buttons.Add(appbarEdit);
                ApplicationBar.Mode = ApplicationBarMode.Default;
                // Fetches or restores the profile only while the view model has none.
                if (ViewModelLocator.Instance.PersonalDataViewModel.PersonalData == null)
                {
                    // Follows the same UID-keyed cache pattern as tab 0. A cached profile is used
                    // as-is, with PortraitUrl rebuilt as Parameters.PhotoUrl followed by the
                    // stored Portrait value.
                    if (StorageSettings.MyProfile.Value.ContainsKey(StorageSettings.UserCache.Value.UID) && StorageSettings.MyProfile.Value[StorageSettings.UserCache.Value.UID] != null)
                    {
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                                                    ViewModelLocator.Instance.PersonalDataViewModel.PersonalData = StorageSettings.MyProfile.Value[StorageSettings.UserCache.Value.UID];
                                                    ViewModelLocator.Instance.PersonalDataViewModel.PersonalData.User.PortraitUrl = Parameters.PhotoUrl + StorageSettings.MyProfile.Value[StorageSettings.UserCache.Value.UID].User.Portrait;
                        });
                    }
                    else
                    {
                        ViewModelLocator.Instance.PersonalDataViewModel.GetPersonalData(StorageSettings.UserCache.Value.UID, true);
                    }
                }
            }
            else if (pivot.SelectedIndex == 2)
            {
                // The hot list is fetched only when empty; after that, ListHot_RefreshRequested
                // reloads it.
                if (ViewModelLocator.Instance.FavoLikeViewModel.HotList.Count <= 0)
                {
                    ViewModelLocator.Instance.FavoLikeViewModel.GetHot();
                }
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            StorageSettings.SelectIndex.Value = pivot.SelectedIndex;
        }
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // The checks run in order: search window, then the current tab's progress flag, then
            // exit confirmation. Each earlier case cancels the back navigation and returns.
            base.OnBackKeyPress(e);
            if(WindowSearch.IsOpen)
            {
                WindowSearch.IsOpen = false;
                e.Cancel = true;
                return;
            }
            if (pivot.SelectedIndex == 0 && ViewModelLocator.Instance.FavoLikeViewModel.FavoLikeBarProgress)
            {
                // While tab 0 is loading, a back press clears its progress flag instead of leaving
                // the page.
                ViewModelLocator.Instance.FavoLikeViewModel.FavoLikeBarProgress = false;
                e.Cancel = true;
                return;
            }
            if (pivot.SelectedIndex == 1 && ViewModelLocator.Instance.PersonalDataViewModel.PersonalProgress)
            {
                ViewModelLocator.Instance.PersonalDataViewModel.PersonalProgress = false;
                e.Cancel = true;
                return;
            }
            if (pivot.SelectedIndex == 2 && ViewModelLocator.Instance.FavoLikeViewModel.HotProgress)
            {
                ViewModelLocator.Instance.FavoLikeViewModel.HotProgress = false;
                e.Cancel = true;
                return;
            }
            try
            {
                // Cancel is set before the dialog, so only an OK answer lets the app exit. Cancel,
                // or an exception swallowed by the empty catch, keeps the page open.
                e.Cancel = true;
                if (MessageBox.Show("确定要退出百度贴吧？", "退出提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    e.Cancel = false;
                }
            }
            catch { }
        }

        private void btnMyRemind_Click(object sender, RoutedEventArgs e)
        {
            GlobalNavigationService.SafelyNavigateTo("/View/MyRemind.xaml");
        }

        private void Grid_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            GlobalNavigationService.SafylyToModifyProfilePage();
        }

        private void Setting_Click(object sender, EventArgs e)
        {
            GlobalNavigationService.SafelyNavigateTo("/View/Set.xaml");
        }

        private void More_Click(object sender, EventArgs e)
        {
            GlobalNavigationService.SafelyNavigateTo("/View/More.xaml");
        }

        #region MyRegion
        private void ListLikeBar_ItemTap(object sender, ListBoxItemTapEventArgs e)
        {
            // Taps whose selected item is not a ForumListModel are ignored; otherwise the forum
            // name goes to the theme page command.
            ForumListModel item = ListLikeBar.SelectedItem as ForumListModel;
            if (item != null)
            {
                ViewModelLocator.Instance.FavoLikeViewModel.ToThemePageCommand.Execute(item.Name);
            }
        }
        private async void ListLikeBar_RefreshRequested(object sender, EventArgs e)
        {
            // Waits for the reload and passes its result to StopPullToRefreshLoading, which ends
            // the pull indicator.
            ListLikeBar.StopPullToRefreshLoading(await ViewModelLocator.Instance.FavoLikeViewModel.GetFavoLikeBar("1"));
        }
        private void ListHot_ItemTap(object sender, ListBoxItemTapEventArgs e)
        {
            HotListModel item = ListHot.SelectedItem as HotListModel;
            if (item != null)
            {
                ViewModelLocator.Instance.FavoLikeViewModel.ToHotForumDetailPageCommand.Execute(item);
            }
        }

        private async void ListHot_RefreshRequested(object sender, EventArgs e)
        {
            // Same pattern as ListLikeBar_RefreshRequested, for the hot list.
            ListHot.StopPullToRefreshLoading(await ViewModelLocator.Instance.FavoLikeViewModel.GetHot());
        }

        #endregion

        private void WindowSearch_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void TxtSearch_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Each time the text box loads, it is emptied and given focus so typing can start at
            // once.
            TxtSearch.Text = string.Empty;
            TxtSearch.Focus();
        }

        private void TxtSearch_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // Enter with empty or whitespace-only text shows a message instead of searching.
                if (string.IsNullOrWhiteSpace(TxtSearch.Text))
                {
                    MessageBox.Show("请输入要搜索的贴吧名称", "提示", MessageBoxButton.OK);
                }
                else
                {
                    // Sends false under the "NoTheme" and "NoSupport" tokens, then opens the theme
                    // page with the trimmed forum name.
                    Messenger.Default.Send(false, "NoTheme");
                    Messenger.Default.Send(false, "NoSupport");
                    ViewModelLocator.Instance.FavoLikeViewModel.ToThemePageCommand.Execute(TxtSearch.Text.Trim());
                    TxtSearch.Text = "";
                    // Clears the box and moves focus from the text box to the page.
                    this.Focus();
                }
            }
        }
    }
}
