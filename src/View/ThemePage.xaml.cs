/*
 * Code-behind for a board page that shows a thread list held by the shared FavoLikeViewModel and
 * passes user actions to it. The view model drives the page through Messenger tokens registered in
 * the constructor. A new title disables the application bar, a like status enables it again and
 * sets the like/unlike menu text, a previous-page flag toggles button 1, and several tokens show
 * or hide the tbPrompt notice with a fixed message. Navigation either loads a board named by a
 * pinned tile, goes back to the main page after tombstoning, or just sets the title. Paging,
 * filtering, search, like and pin are app-bar handlers, and the back key closes the filter grid or
 * the search window before it leaves the page.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using VelvoLio.Model.SubModel;
using VelvoLio.ViewModel;
using Telerik.Windows.Controls;

using GalaSoft.MvvmLight.Messaging;
using VelvoLio.Utility;
using VelvoLio.Model;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Input;
using Microsoft.Xna.Framework.Media;
namespace VelvoLio.View
{
    public partial class ThemePage
    {
        public ThemePage()
        {
            InitializeComponent();
            // Registration happens once per page instance, in the constructor, so the handlers are
            // in place before any navigation makes the view model send messages.
            RegisterMessage();
        }

        private void RegisterMessage()
        {
            // A non-null title replaces the header and disables the app bar, including the
            // previous button. The bar stays disabled until an IsLikeBar message turns it back on.
            Messenger.Default.Register<string>(this, "ChangeThemeTitle",
                                               b =>
                                               {
                                                   if (b != null)
                                                   {
                                                       PageTitle.Text = b;

                                                       SetApplicationBar(false);
                                                   }
                                               });
            // This token both enables the bar and decides the like/unlike text. AppbarLike_OnClick
            // later reads that text back to choose between LikeBar and UnLikeBar, so the two
            // strings must match exactly.
            Messenger.Default.Register<bool>(this, "IsLikeBar",
                                               b =>
                                               {
                                                   SetApplicationBar(true);
                                                   // Menu item 2 is the like/unlike entry. Its index
                                                   // has to stay in step with the markup and with
                                                   // SetApplicationBar and AppbarLike_OnClick.
                                                   ApplicationBarMenuItem item = ApplicationBar.MenuItems[2] as ApplicationBarMenuItem;
                                                   if (b == true)
                                                   {
                                                       item.Text = "取消喜欢";
                                                   }
                                                   else
                                                   {
                                                       item.Text = "喜欢该吧";
                                                   }
                                               });
            // Button 1 is the previous-page button. It is the one button SetApplicationBar(true)
            // leaves alone, so only this message enables it.
            Messenger.Default.Register<bool>(this, "ThemeHasPre",
                                              b =>
                                              {
                                                  ApplicationBarIconButton item = ApplicationBar.Buttons[1] as ApplicationBarIconButton;
                                                  if (item != null) item.IsEnabled = b;
                                              });
            // The four NoTheme tokens and NoSupport all share tbPrompt and differ only in the text
            // they show. Sending false to any of them hides the notice by setting its opacity to
            // 0, whichever message is on screen.
            Messenger.Default.Register<bool>(this, "NoTheme",
                                              b =>
                                              {
                                                  if (b)
                                                  {
                                                      tbPrompt.Text = "该吧还未建立，去看看其他贴吧吧";
                                                      tbPrompt.Opacity = 1;
                                                  }
                                                  else
                                                  {
                                                      tbPrompt.Opacity = 0;
                                                  }
                                              });
            Messenger.Default.Register<bool>(this, "NoTheme1",
                                              b =>
                                              {
                                                  if (b)
                                                  {
                                                      tbPrompt.Text = "该分类下暂无精品贴，先去逛逛其他精品分类吧~";
                                                      tbPrompt.Opacity = 1;
                                                  }
                                                  else
                                                  {
                                                      tbPrompt.Opacity = 0;
                                                  }
                                              });
            Messenger.Default.Register<bool>(this, "NoTheme2",
                                              b =>
                                              {
                                                  if (b)
                                                  {
                                                      tbPrompt.Text = "本吧暂无精品贴，期待你发表第一个精品贴噢~";
                                                      tbPrompt.Opacity = 1;
                                                  }
                                                  else
                                                  {
                                                      tbPrompt.Opacity = 0;
                                                  }
                                              });

            Messenger.Default.Register<bool>(this, "NoTheme3",
                                              b =>
                                              {
                                                  if (b)
                                                  {
                                                      tbPrompt.Text = "该吧还没有内容，赶快发个贴子吧";
                                                      tbPrompt.Opacity = 1;
                                                  }
                                                  else
                                                  {
                                                      tbPrompt.Opacity = 0;
                                                  }
                                              });
            Messenger.Default.Register<bool>(this, "NoSupport",
                                               b =>
                                               {
                                                   if (b)
                                                   {
                                                       tbPrompt.Text = "抱歉，根据相关法律法规和政策，本吧暂不开放，去看看其他贴吧";
                                                       tbPrompt.Opacity = 1;
                                                   }
                                                   else
                                                   {
                                                       tbPrompt.Opacity = 0;
                                                   }
                                               });
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // A "redirect" query string comes from a Start tile created by AppbarPin_OnClick, so
            // the board is loaded from the name alone; coming back keeps the page already loaded.
            if (NavigationContext.QueryString.ContainsKey("redirect") && e.NavigationMode != NavigationMode.Back)
            {
                string bar = HttpUtility.UrlDecode(NavigationContext.QueryString["redirect"]);
                PageTitle.Text = bar;
                ViewModelLocator.Instance.FavoLikeViewModel.ToThemePageInThemeCommand.Execute(bar);
            }
            else if (App.IsTombstone)
            {
                GlobalNavigationService.SafylyToMainPage();
                App.IsTombstone = false;
            }
            else
            {
                if(NavigationContext.QueryString.ContainsKey("title"))
                    PageTitle.Text = HttpUtility.UrlDecode(NavigationContext.QueryString["title"]);
                // The bar is disabled only on a fresh visit. A back or forward return keeps the
                // state already set by earlier messages.
                if (e.NavigationMode == NavigationMode.New)
                {
                    SetApplicationBar(false);
                }
            }
        }
        /// <summary>
        /// ProgressVisible is reset on every back press, even one that is cancelled. The filter
        /// grid is closed first, then the search window. Only when neither is open does the back
        /// key leave the page, and with no back stack, as after a tile launch, it goes to the main
        /// page.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            ViewModelLocator.Instance.FavoLikeViewModel.ProgressVisible = 0;
            if (gridClass.Visibility == Visibility.Visible)
            {
                gridClass.Visibility = Visibility.Collapsed;
                ApplicationBar.IsVisible = true;
                e.Cancel = true;
            }
            else if (WindowSearch.IsOpen)
            {
                WindowSearch.IsOpen = false;
                e.Cancel = true;
            }
            else if (!NavigationService.CanGoBack)
            {
                GlobalNavigationService.SafylyToMainPage();
            }
        }
        /// <summary>
        /// Closing the grid and showing the bar again comes first. The selected filter, which is
        /// null if nothing is selected, is stored on the view model before the home command runs.
        /// </summary>
        private void StackPanel_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            gridClass.Visibility = Visibility.Collapsed;
            ApplicationBar.IsVisible = true;
            FilterModel filter = listClass.SelectedItem as FilterModel;
            ViewModelLocator.Instance.FavoLikeViewModel.CurrentFilter = filter;
            ViewModelLocator.Instance.FavoLikeViewModel.GetThemeListHomeCommand.Execute(null);
        }
        /// <summary>
        /// A tap on something that is not a ThreadListModel is ignored.
        /// </summary>
        private void ListTheme_ItemTap(object sender, ListBoxItemTapEventArgs e)
        {
            ThreadListModel thread = ListTheme.SelectedItem as ThreadListModel;
            if (thread != null) ViewModelLocator.Instance.FavoLikeViewModel.ToForumDetailPageCommand.Execute(thread);
        }

        /// <summary>
        /// Pull-to-refresh always reloads page "1" of the current board. Its boolean result tells
        /// the list whether the refresh succeeded when the loading indicator is stopped.
        /// </summary>
        private async void ListTheme_RefreshRequested(object sender, EventArgs e)
        {
            bool isSuccess = await ViewModelLocator.Instance.FavoLikeViewModel.GetThemePage(
                ViewModelLocator.Instance.FavoLikeViewModel.CurrentForum.Name, "1");
            ListTheme.StopPullToRefreshLoading(isSuccess);
        }

        private void AppbarPrevious_OnClick(object sender, EventArgs e)
        {
            ViewModelLocator.Instance.FavoLikeViewModel.GetThemeListPrevCommand.Execute(null);
        }

        private void AppbarNext_OnClick(object sender, EventArgs e)
        {
            ViewModelLocator.Instance.FavoLikeViewModel.GetThemeListNextCommand.Execute(null);
        }

        private void AppbarJump_OnClick(object sender, EventArgs e)
        {
            // The text box uses the numeric input scope, and its KeyDown handler swallows keys
            // reported as Key.Unknown.
            System.Windows.Controls.TextBox TboxJump = new System.Windows.Controls.TextBox();
            TboxJump.InputScope = new System.Windows.Input.InputScope()
            {
                Names =
                {
                    new System.Windows.Input.InputScopeName(){ NameValue=System.Windows.Input.InputScopeNameValue.Number }
                }
            };

            TboxJump.KeyDown += TboxJump_KeyDown;

            var messageBox = new CustomMessageBox()
            {
                Caption = Environment.NewLine + "跳页",
                Message = "请输入您想跳转的页码",
                Margin = new Thickness(0, -32, 0, 0),
                Content = TboxJump,
                LeftButtonContent = "确定",
                RightButtonContent = "取消"
            };

            // The result is handled when the dialog is dismissed, not after Show, because Show
            // returns before the user answers. The right button and any other result do nothing.
            messageBox.Dismissed += (s1, e1) =>
            {
                switch (e1.Result)
                {
                    case CustomMessageBoxResult.LeftButton:
                        // An empty entry does nothing. Pages above the current total are refused
                        // with a message naming the total, and text that is not a whole number
                        // from 1 up is refused (TryParse leaves 0); anything else is loaded.
                        if (!string.IsNullOrEmpty(TboxJump.Text))
                        {
                            int page;
                            // Example: with TotalPage "12", typing 15 shows the "only 12 pages"
                            // message, typing 0 or "abc" gives page 0 and the invalid-page
                            // message, and typing 5 loads page 5 as the string "5".
                            if (int.TryParse(TboxJump.Text, out page) && page >
                                Convert.ToDouble(ViewModelLocator.Instance.FavoLikeViewModel.CurrentPage.TotalPage))
                            {
                                MessageBox.Show("该分类一共只有" + ViewModelLocator.Instance.FavoLikeViewModel.CurrentPage.TotalPage + "页，请重新输入页码", "提示", MessageBoxButton.OK);
                            }
                            else if (page <= 0)
                            {
                                MessageBox.Show("请输入正确的页码", "提示", MessageBoxButton.OK);
                            }
                            else
                            {
                                // The returned task is not awaited, so the dialog closes straight
                                // away and the list updates when loading finishes.
                                ViewModelLocator.Instance.FavoLikeViewModel.GetThemePage(ViewModelLocator.Instance.FavoLikeViewModel.CurrentForum.Name,
                                    page.ToString());
                            }

                        }
                        break;
                    case CustomMessageBoxResult.RightButton:
                        break;
                }
            };
            messageBox.Show();

        }
        /// <summary>
        /// Keys reported as Key.Unknown are marked handled so the jump box does not receive them.
        /// </summary>
        private void TboxJump_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Unknown)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Applies the same Key.Unknown rule as TboxJump_KeyDown to another input box.
        /// </summary>
        private void input_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Unknown)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Same page-jump rules as the dialog in AppbarJump_OnClick: reject above the total page
        /// count and anything but a whole number from 1 up, otherwise load that page.
        /// </summary>
        private void PopUpPromptStringCompleted(object sender, PopUpEventArgs<string, PopUpResult> e)
        {
            if (e.PopUpResult == PopUpResult.Ok)
            {
                if (!String.IsNullOrEmpty(e.Result))
                {
                    int page;
                    if (int.TryParse(e.Result, out page) && page > Convert.ToInt32(ViewModelLocator.Instance.FavoLikeViewModel.CurrentPage.TotalPage))
                    {
                        MessageBox.Show("该分类一共只有" + ViewModelLocator.Instance.FavoLikeViewModel.CurrentPage.TotalPage + "页，请重新输入页码", "提示", MessageBoxButton.OK);
                    }
                    else if (page <= 0)
                    {
                        MessageBox.Show("请输入正确的页码", "提示", MessageBoxButton.OK);
                    }
                    else
                    {
                        ViewModelLocator.Instance.FavoLikeViewModel.GetThemePage(ViewModelLocator.Instance.FavoLikeViewModel.CurrentForum.Name,
                            page.ToString());
                    }

                }
            }
        }

        private void AppbarSearch_OnClick(object sender, EventArgs e)
        {
            WindowSearch.IsOpen = true;
        }

        /// <summary>
        /// The app bar is hidden while the filter grid is open. StackPanel_Tap and the back key are
        /// the two ways to close the grid and show the bar again.
        /// </summary>
        private void AppbarFilter_OnClick(object sender, EventArgs e)
        {
            gridClass.Visibility = Visibility.Visible;
            ApplicationBar.IsVisible = false;
            ViewModelLocator.Instance.FavoLikeViewModel.GetFilterList();
        }
        /// <summary>
        /// Passing false disables buttons 0 to 3 and menu items 0 and 2. Passing true enables the
        /// same items except button 1, whose state is left to the ThemeHasPre message. Menu item 1
        /// is never changed here.
        /// </summary>
        private void SetApplicationBar(bool isEnabled)
        {
            if(!isEnabled)
                (ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = isEnabled;
            (ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = isEnabled;
            (ApplicationBar.Buttons[2] as ApplicationBarIconButton).IsEnabled = isEnabled;
            (ApplicationBar.Buttons[3] as ApplicationBarIconButton).IsEnabled = isEnabled;

            (ApplicationBar.MenuItems[0] as ApplicationBarMenuItem).IsEnabled = isEnabled;
            (ApplicationBar.MenuItems[2] as ApplicationBarMenuItem).IsEnabled = isEnabled;
            UpdateLayout();
        }
        private void AppbarAdd_OnClick(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/View/AddThemePage.xaml",UriKind.Relative));
        }

        /// <summary>
        /// The menu text set by the IsLikeBar handler is the only record of the like state here:
        /// "喜欢该吧" calls LikeBar, and any other text calls UnLikeBar.
        /// </summary>
        private void AppbarLike_OnClick(object sender, EventArgs e)
        {
            ApplicationBarMenuItem item = ApplicationBar.MenuItems[2] as ApplicationBarMenuItem;
            if (item.Text == "喜欢该吧")
            {
                ViewModelLocator.Instance.FavoLikeViewModel.LikeBar();
            }
            else
            {
                ViewModelLocator.Instance.FavoLikeViewModel.UnLikeBar();
            }
        }

        /// <summary>
        /// Pins a Start tile titled with the current header. The header is URL-encoded into the
        /// redirect query, which OnNavigatedTo decodes to reload the board.
        /// </summary>
        private void AppbarPin_OnClick(object sender, EventArgs e)
        {
            var data = new RadExtendedTileData
            {
                Title = PageTitle.Text ,
                BackgroundImage = new Uri("/Background.png", UriKind.Relative)
            };

            var url = new Uri("/View/ThemePage.xaml?redirect=" + HttpUtility.UrlEncode(PageTitle.Text), UriKind.RelativeOrAbsolute);
            var currentTile = LiveTileHelper.GetTile(url);
            // An existing tile with the same URL is deleted before a new one is created, so
            // pinning one board twice leaves a single tile with the new data.
            if(null != currentTile)
            {
                currentTile.Delete();
            }
            LiveTileHelper.CreateTile(data, url);
        }

        /// <summary>
        /// Each time the search box loads, it starts empty and takes focus.
        /// </summary>
        private void TxtSearch_OnLoaded(object sender, RoutedEventArgs e)
        {
            TxtSearch.Text = string.Empty;
            TxtSearch.Focus();
        }

        private void TxtSearch_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {

                // Blank or whitespace-only input only shows a prompt, and the search window stays
                // open.
                if (string.IsNullOrWhiteSpace(TxtSearch.Text))
                {
                    MessageBox.Show("请输入要搜索的贴吧名称", "提示", MessageBoxButton.OK);
                }
                else
                {
                    // The NoTheme and NoSupport notices are hidden before the new board loads, so
                    // a notice from the previous board is not left showing.
                    Messenger.Default.Send<bool>(false, "NoTheme");
                    Messenger.Default.Send<bool>(false, "NoSupport");
                    // The trimmed text becomes the title and is also passed to the command, so the
                    // header matches the board that was asked for.
                    PageTitle.Text = TxtSearch.Text.Trim();
                    ViewModelLocator.Instance.FavoLikeViewModel.ToThemePageInThemeCommand.Execute(TxtSearch.Text.Trim());
                    TxtSearch.Text = "";
                    // Focus moves to the page before the window closes, taking it off the search
                    // box that is about to be hidden.
                    Focus();
                    WindowSearch.IsOpen = false;
                }

            }
        }

    }
}
