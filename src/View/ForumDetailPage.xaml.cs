/*
 * Shows the posts of a thread in a list and turns the page's application bar and item taps into
 * calls on the shared FavoLikeViewModel and PersonalDataViewModel from ViewModelLocator. The view
 * model talks back through bool messages keyed "ForumDetailTop", "OnlyLZ" and "ForumHasPre". These
 * enable buttons and switch the label and icon of the first button. A new navigation disables all
 * four bar buttons until those messages turn them back on. Tapping a picture opens a large-picture
 * window whose download is checked for a 23-byte marker, stripped of it and decoded. The save
 * button writes that picture to the media library.
 */
using VelvoLio.Model.SubModel;
using VelvoLio.Utility;
using VelvoLio.ViewModel;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.SlideView;
using System.IO;
using System.Windows.Media.Imaging;
using Microsoft.Xna.Framework.Media;
using Microsoft.Phone.Tasks;

namespace VelvoLio.View
{
    public partial class ForumDetailPage : PhoneApplicationPage
    {
        // 构造函数
        public ForumDetailPage()
        {
            // The item template is picked here from the photo-display setting. This code sets it
            // nowhere else, so it stays fixed for the life of this page instance.
            InitializeComponent();
            RegisterMessage();
            if (StorageSettings.PhotoDisplay.Value)
            {
                ListForum.ItemTemplate = this.Resources["templatePic"] as DataTemplate;
            }
            else
            {
                ListForum.ItemTemplate = this.Resources["templateNoPic"] as DataTemplate;
            }
        }
        /// <summary>
        /// Each handler writes to ApplicationBar.Buttons by index, so this code relies on at least
        /// four bar buttons in a fixed order.
        /// </summary>
        private void RegisterMessage()
        {
            Messenger.Default.Register<bool>(this, "ForumDetailTop", b =>
            {
                // Only true enables buttons 0, 1 and 3. False leaves them as they are, so this
                // message never disables anything.
                if (b)
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = true;
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = true;
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[3]).IsEnabled = true;
                }
            });
            Messenger.Default.Register<bool>(this, "OnlyLZ", b =>
            {
                // Button 0 works as a two-state toggle whose state is kept only in its Text.
                // ApplicationBarIconButton_Click compares that text, so these strings must match
                // the one it checks.
                var btn = ApplicationBar.Buttons[0] as ApplicationBarIconButton;
                if (b)
                {
                    btn.Text = "只看楼主";
                    btn.IconUri = new Uri("/Images/lz.png", UriKind.Relative);
                }
                else
                {
                    btn.Text = "查看全部";
                    btn.IconUri = new Uri("/Images/all.png", UriKind.Relative);
                }
            });
            Messenger.Default.Register<bool>(this, "ForumHasPre", b =>
            {
                var btn = ApplicationBar.Buttons[2] as ApplicationBarIconButton;
                // The as-cast plus null check skips the update if button 2 is not an icon button.
                if (btn != null)
                {
                    btn.IsEnabled = b;
                }
            });
        }

        private void appbar_Click(object sender, EventArgs e)
        {
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // After tombstoning, the page goes back to the main page instead of rebuilding its
            // state. The flag is then cleared so later navigations take the normal path.
            if (App.IsTombstone)
            {
                GlobalNavigationService.SafylyToMainPage();
                App.IsTombstone = false;
            }
            else
            {
                // Without a "Title" query value, the title defined in XAML stays.
                if (NavigationContext.QueryString.ContainsKey("Title"))
                {
                    PageTitle.Text = NavigationContext.QueryString["Title"];
                }
                // Only a new navigation disables the four buttons. Coming back with Back keeps
                // their earlier state, so the bar is still usable after returning from a reply or
                // floor page.
                if (e.NavigationMode == NavigationMode.New)
                {
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = false;
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = false;
                    ((ApplicationBarIconButton)ApplicationBar.Buttons[3]).IsEnabled = false;
                }
            }
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            // While the large-picture window is open, Back only closes it and cancels the page
            // navigation.
            if (WindowLargePic.IsOpen)
            {
                WindowLargePic.IsOpen = false;
                e.Cancel = true;
            }
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // If the label is the one OnlyLZ sets for false, GetForumDetailForAllPageCommand runs.
            // Any other label runs GetForumDetailForLZPageCommand.
            var btn = ApplicationBar.Buttons[0] as ApplicationBarIconButton;
            if (btn.Text == "查看全部")
            {
                ViewModelLocator.Instance.FavoLikeViewModel.GetForumDetailForAllPageCommand.Execute(null);
            }
            else
            {
                ViewModelLocator.Instance.FavoLikeViewModel.GetForumDetailForLZPageCommand.Execute(null);
            }
        }

        private void answer_Click(object sender, RoutedEventArgs e)
        {
            // The context menu item carries the post as its DataContext. That post goes into the
            // shared view model before ReplyPage opens.
            var pl = (sender as MenuItem).DataContext as PostListModel;
            ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum = pl;
            GlobalNavigationService.SafelyNavigateTo("/View/ReplyPage.xaml");
        }

        private void btnReply_Click(object sender, EventArgs e)
        {
            // An empty PostListModel replaces any post chosen earlier, so a reply from the bar is
            // not tied to a previous target.
            ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum = new PostListModel();
            GlobalNavigationService.SafelyNavigateTo("/View/ReplyPage.xaml");
        }

        private void btnDing_Click(object sender, EventArgs e)
        {
            ViewModelLocator.Instance.FavoLikeViewModel.Ding();
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
        }

        private void ListForum_ItemTap(object sender, ListBoxItemTapEventArgs e)
        {
            // Taps are routed by the element actually hit. On an Image or TextBlock, a Tag of
            // "Profile" opens the author's profile and a ContentModel Tag opens a picture or link.
            // Anything else opens the post's floor view, except for floor "1".
            var pl = ListForum.SelectedItem as PostListModel;
            if (pl != null)
            {
                var type = e.OriginalSource.GetType();
                if (type == typeof(Image))
                {
                    var img = e.OriginalSource as Image;
                    if (img.Tag != null)
                    {
                        if (img.Tag.ToString() == "Profile")
                        {
                            ViewModelLocator.Instance.PersonalDataViewModel.ForumToPersonalDataPageCommand.Execute(pl.Author);
                        }
                        else if (img.Tag.GetType() == typeof(ContentModel))
                        {
                            var cm = img.Tag as ContentModel;
                            // The window opens at once with its image cleared, the save button
                            // disabled and the busy indicator running. This keeps an earlier
                            // picture from showing or being saved while the new one loads.
                            WindowLargePic.IsOpen = true;
                            this.ImageLarge.Source = null;
                            this.customAppbar.Buttons[0].IsEnabled = false;
                            this.BusyLoadImage.IsRunning = true;
                            // The async lambda is posted to the UI dispatcher, so the image and
                            // button updates after each await run on the UI thread.
                            Deployment.Current.Dispatcher.BeginInvoke(async () =>
                            {

                                try
                                {
                                    using (Stream stream = await WebHelper.GetStream("http://c.tieba.baidu.com/c/p/img?src=" + cm.Src + "&size=640"))
                                    {
                                        // The first 23 bytes are compared with a fixed text
                                        // marker, and only a match is decoded. Any other reply
                                        // stops the indicator but leaves the image empty and save
                                        // disabled.
                                        byte[] outResult = new byte[23];
                                        stream.Read(outResult, 0, 23);
                                        string result = outResult.ToStringByUTF8Format();
                                        if (result.Equals("app:tiebaclient;type:0;"))
                                        {
                                            // The stream is read again from position 0 and copied
                                            // without the marker, so BitmapImage gets only picture
                                            // data. For example, a 5,023-byte reply yields a
                                            // 5,000-byte image.
                                            byte[] temp = new byte[stream.Length];
                                            stream.Position = 0;
                                            stream.Read(temp, 0, temp.Length);
                                            MemoryStream ms = new MemoryStream();
                                            ms.Write(temp, 23, temp.Length - 23);
                                            ms.Position = 0;
                                            BitmapImage source = new BitmapImage();
                                            source.SetSource(ms);
                                            ImageLarge.Source = source;
                                            this.customAppbar.Buttons[0].IsEnabled = true;
                                        }
                                        this.BusyLoadImage.IsRunning = false;
                                    }
                                }
                                catch (Exception)
                                {
                                    // A failed download or decode only stops the indicator. The
                                    // window stays open with no picture and save stays disabled.
                                    this.BusyLoadImage.IsRunning = false;
                                }
                            });
                        }
                    }
                    else if (pl.Floor != "1")
                    {
                        // ReplyForum is set before the command runs, so the view model already
                        // holds the post when ToFloorPageCommand gets its Id.
                        ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum = pl;
                        ViewModelLocator.Instance.FavoLikeViewModel.ToFloorPageCommand.Execute(pl.Id);
                    }
                }
                else if (type == typeof(TextBlock))
                {
                    var Txt = e.OriginalSource as TextBlock;
                    if (Txt.Tag != null)
                    {
                        if (Txt.Tag.ToString() == "Profile")
                        {
                            ViewModelLocator.Instance.PersonalDataViewModel.ForumToPersonalDataPageCommand.Execute(pl.Author);
                        }
                        else if (Txt.Tag.GetType() == typeof(ContentModel))
                        {
                            var cm = Txt.Tag as ContentModel;
                            // Type "1" opens Text as an absolute URL in the browser. Type "4"
                            // builds a UserModel from Text and Uid and opens that profile. Other
                            // types do nothing.
                            if (cm.Type == "1")
                            {
                                WebBrowserTask webBrowserTask = new WebBrowserTask();
                                webBrowserTask.Uri = new Uri(cm.Text, UriKind.Absolute);
                                webBrowserTask.Show();
                            }
                            else if (cm.Type == "4")
                            {
                                UserModel ps = new UserModel();
                                ps.NameShow = cm.Text;
                                ps.Id = cm.Uid;
                                ViewModelLocator.Instance.PersonalDataViewModel.ToPersonalDataPageCommand.Execute(ps);
                            }
                        }
                    }
                    else if (pl.Floor != "1")
                    {
                        ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum = pl;
                        ViewModelLocator.Instance.FavoLikeViewModel.ToFloorPageCommand.Execute(pl.Id);
                    }
                }
                else if (pl.Floor != "1")
                {
                    ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum = pl;
                    ViewModelLocator.Instance.FavoLikeViewModel.ToFloorPageCommand.Execute(pl.Id);
                }
            }
        }

        private void CustomAppbarSave_Click(object sender, EventArgs e)
        {
            // The file name is the current Windows file time, a count of 100-nanosecond ticks, so
            // saves made at different moments get different names.
            if (ImageLarge.Source != null)
            {
                SaveImage(DateTime.Now.ToFileTime().ToString(), ImageLarge.Source as BitmapImage);
            }
        }

        /// <summary>
        /// Re-encodes the displayed BitmapImage as a JPEG at full pixel size and quality 100, then
        /// passes it to MediaLibrary.SavePicture. A toast reports success or failure.
        /// </summary>
        private void SaveImage(string fileName, BitmapImage source)
        {
            // create a MediaLibrary instance to save the image to Saved Pictures
            MemoryStream ms = new MemoryStream();
            try
            {
                Microsoft.Xna.Framework.Media.MediaLibrary library = new Microsoft.Xna.Framework.Media.MediaLibrary();
                // create a WriteableBitmap object with the image's width and height.
                WriteableBitmap bmp = new WriteableBitmap(source);

                bmp.SaveJpeg(ms, bmp.PixelWidth, bmp.PixelHeight, 0, 100);
                // SaveJpeg leaves the position at the end of the stream, so it is rewound before
                // the library reads it.
                ms.Seek(0, SeekOrigin.Begin);

                ms.Seek(0, SeekOrigin.Current);


                library.SavePicture(fileName, ms);
                ms.Close();
                Utilities.ShowToastPrompt("", "保存图片成功");
            }
            catch
            {
                Utilities.ShowToastPrompt("", "保存图片失败");
            }
            finally
            {
                ms.Close();
            }
        }

        private void AppbarNext_OnClick(object sender, EventArgs e)
        {
            // Paging is left to the view model. Whether Previous is enabled follows the
            // ForumHasPre message.
            ViewModelLocator.Instance.FavoLikeViewModel.GetForumDetailNextPageCommand.Execute(null);
        }

        private void AppbarPrevious_OnClick(object sender, EventArgs e)
        {
            ViewModelLocator.Instance.FavoLikeViewModel.GetForumDetailPrevPageCommand.Execute(null);
        }
    }
}
