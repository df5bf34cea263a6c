/*
 * Shows the posts of one forum thread and a full-screen overlay for viewing a single picture.
 * Messenger tokens drive the page: "DetailPic" starts a picture download and opens the overlay,
 * "ForumDetailTop" scrolls to the first post and enables the first two bar buttons, and "OnlyLZ"
 * switches the first button between two labels. The click handler reads that label back to choose
 * which FavoLikeViewModel command to run. Pictures are fetched with HttpWebRequest, checked for a
 * fixed 23-byte header that is then stripped, and decoded on the UI thread; any failure shows a
 * placeholder. In the overlay, drag pans and pinch zooms through a shared transform, and the back
 * key closes the overlay before it will leave the page.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using VelvoLio.ViewModel;
using System.ComponentModel;
using GalaSoft.MvvmLight.Messaging;
using Coding4Fun.Phone.Controls;
using System.Windows.Controls;
using VelvoLio.Utility;
using System.Net;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Linq;
using System.Windows.Navigation;
using Microsoft.Xna.Framework.Media;
using VelvoLio.Model.SubModel;
using Microsoft.Phone.Controls.Primitives;

namespace VelvoLio.View
{
    public partial class HotForumDetailPage : PhoneApplicationPage
    {
        #region Field
        private bool onlyLz = false;
        private double initialAngle;
        /// <summary>
        /// Scale at the start of a pinch. Each pinch delta multiplies this value, not the current
        /// one, so zoom is relative to where the pinch began: starting at 2 with DistanceRatio 1.5
        /// gives 3.
        /// </summary>
        private double initialScale;
        private Point ptPinchPositionStart;

        #endregion


        #region Constructor
        public HotForumDetailPage()
        {
            InitializeComponent();
            // The jump control's inner buttons page through the thread with the view model's
            // previous and next commands.
            btnJump.btnPrev.Click += new RoutedEventHandler(btnPrev_Click);
            btnJump.btnNext.Click += new RoutedEventHandler(btnNext_Click);

            RegisterMessage();

            // The item template is chosen once, when the page is built, from the picture-display
            // setting. A later change to the setting only shows on a new page instance.
            if (StorageSettings.PhotoDisplay.Value)
            {
                list.ItemTemplate = Resources["templatePic"] as DataTemplate;
            }
            else
            {
                list.ItemTemplate = Resources["templateNoPic"] as DataTemplate;
            }
        }
        #endregion


        #region Register Message

        private void RegisterMessage()
        {
            // The old picture is cleared so it is not shown while the new one downloads. The
            // application bar is hidden, and the spinner runs until the download callback or
            // SetFaildImg stops it. A null Uri is ignored.
            Messenger.Default.Register<Uri>(this, "DetailPic", b =>
            {
                if (b != null)
                {
                    GetDetailPic(b);
                    NomalPic.Source = null;
                    PicGrid.Visibility = System.Windows.Visibility.Visible;
                    ApplicationBar.IsVisible = false;
                    FloorProgress.IsIndeterminate = true;
                }
            });

            Messenger.Default.Register<bool>(this, "ForumDetailTop", b =>
            {
                if (b)
                {
                    list.SelectedIndex = 0;
                    (ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = true;
                    (ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = true;
                }
            });

            // Sets the first button to one of two text and icon pairs.
            // ApplicationBarIconButton_Click compares this text, so the two strings must stay the
            // same in both places.
            Messenger.Default.Register<bool>(this, "OnlyLZ", b =>
            {
                ApplicationBarIconButton appbar = ApplicationBar.Buttons[0] as ApplicationBarIconButton;
                if (b)
                {
                    appbar.Text = "只看楼主";
                    appbar.IconUri = new Uri("/Images/lz.png", UriKind.Relative);
                }
                else
                {
                    appbar.Text = "查看全部";
                    appbar.IconUri = new Uri("/Images/all.png", UriKind.Relative);
                }
            });
        }

        #endregion


        /// <summary>
        /// The progress flag is cleared on every back press. If the picture overlay is open, the
        /// press only closes it and cancels navigation; otherwise the page is left as usual.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            base.OnBackKeyPress(e);

            ViewModelLocator.Instance.FavoLikeViewModel.ForumDetailProgress = false;

            if (PicGrid.Visibility == System.Windows.Visibility.Visible)
            {
                PicGrid.Visibility = System.Windows.Visibility.Collapsed;
                btnSaveImg.IsEnabled = false;

                FloorProgress.IsIndeterminate = false;
                ApplicationBar.IsVisible = true;

                // Pan and zoom are reset so the next picture opens unmoved and at full size.
                if (transform.TranslateX != 0 || transform.TranslateY != 0)
                {
                    transform.TranslateX = transform.TranslateY = 0;
                }
                if (transform.ScaleX != 1 || transform.SkewY != 1)
                {
                    transform.ScaleX = transform.ScaleY = 1;
                }

                // Cancelling keeps the user on the thread after the overlay closes.
                e.Cancel = true;
                return;
            }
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
                if (NavigationContext.QueryString.ContainsKey("Title"))
                {
                    PageTitle.Text = NavigationContext.QueryString["Title"];
                }

                // On a fresh navigation the first two buttons start disabled until the
                // "ForumDetailTop" message re-enables them. Back navigation keeps their state.
                if (e.NavigationMode == NavigationMode.New)
                {
                    (ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = false;
                    (ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = false;
                }
            }
        }

        #region PageEvent

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.Instance.FavoLikeViewModel.GetForumDetailPrevPageCommand.Execute(null);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.Instance.FavoLikeViewModel.GetForumDetailNextPageCommand.Execute(null);
        }

        /// <summary>
        /// The label set by the "OnlyLZ" handler decides which command runs: "查看全部" loads all
        /// posts, and any other label runs the LZ command.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            ApplicationBarIconButton appbar = ApplicationBar.Buttons[0] as ApplicationBarIconButton;
            if (appbar.Text == "查看全部")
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
            // The post under the context menu is stored on the view model before opening the reply
            // page.
            ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum = ((sender as MenuItem).DataContext as PostListModel);
            GlobalNavigationService.SafelyNavigateTo("/View/ReplyPage.xaml");
        }

        private void btnReply_Click(object sender, EventArgs e)
        {
            // A new, empty PostListModel is stored rather than a post from the list.
            ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum = new PostListModel();
            GlobalNavigationService.SafelyNavigateTo("/View/ReplyPage.xaml");
        }

        private void btnDing_Click(object sender, EventArgs e)
        {
            ViewModelLocator.Instance.FavoLikeViewModel.Ding();
        }

        #endregion


        #region Tap Gesture

        /// <summary>
        /// Tap and hold both return the picture to no pan and scale 1.
        /// </summary>
        private void OnTap(object sender, GestureEventArgs e)
        {
            transform.TranslateX = transform.TranslateY = 0;
            transform.ScaleX = transform.ScaleY = 1;
        }

        private void OnHold(object sender, GestureEventArgs e)
        {
            transform.TranslateX = transform.TranslateY = 0;
            transform.ScaleX = transform.ScaleY = 1;
        }

        #endregion


        #region Gesture Of Detail Pic

        /// <summary>
        /// Drag deltas add up on the translation, so the picture follows the finger.
        /// </summary>
        private void OnDragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            transform.TranslateX += e.HorizontalChange;
            transform.TranslateY += e.VerticalChange;
        }

        private void OnPinchStarted(object sender, PinchStartedGestureEventArgs e)
        {
            initialAngle = transform.Rotation;
            initialScale = transform.ScaleX;
        }

        private void OnPinchDelta(object sender, PinchGestureEventArgs e)
        {
            transform.ScaleX = transform.ScaleY = initialScale * e.DistanceRatio;
        }
        #endregion

        #region Get Detail Pic

        /// <summary>
        /// Only starts the request; the response arrives in RequestImageCallBack on another thread.
        /// A non-HTTP Uri makes the "as" cast null, and that or any exception thrown here shows the
        /// placeholder.
        /// </summary>
        private void GetDetailPic(Uri uri)
        {
            try
            {
                var webRequest = WebRequest.Create(uri) as HttpWebRequest;
                if (webRequest == null)
                {
                    throw new ArgumentException("创建连接失败，请检查网络连接或URL");
                }

                webRequest.BeginGetResponse(RequestImageCallBack, webRequest);
            }
            catch
            {
                SetFaildImg();
            }
        }

        /// <summary>
        /// Runs on a worker thread, so all processing, including EndGetResponse, is moved to the UI
        /// dispatcher because it updates controls. Errors from the request therefore surface in the
        /// inner catch.
        /// </summary>
        public void RequestImageCallBack(IAsyncResult asyncResult)
        {
            try
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    try
                    {
                        var webRequest = (HttpWebRequest)asyncResult.AsyncState;
                        HttpWebResponse response = (HttpWebResponse)webRequest.EndGetResponse(asyncResult);

                        var responseStream = response.GetResponseStream();

                        // The first 23 bytes are read and compared, as UTF-8 text, with a fixed
                        // marker. Any other prefix shows the placeholder.
                        byte[] bytes = new byte[23];
                        responseStream.Read(bytes, 0, 23);

                        String result = bytes.ToStringByUTF8Format();
                        if (result.Equals("app:tiebaclient;type:0;"))
                        {
                            // The whole response is read again from position 0, which needs a
                            // seekable stream with a known Length. The marker is then skipped by
                            // copying from offset 23, so a 10,023-byte response yields 10,000
                            // picture bytes.
                            byte[] picbytes = new byte[responseStream.Length];
                            responseStream.Position = 0;
                            responseStream.Read(picbytes, 0, picbytes.Length);

                            MemoryStream ms = new MemoryStream();
                            ms.Write(picbytes, 23, picbytes.Length - 23);
                            // The stream is rewound so BitmapImage reads from the first picture
                            // byte.
                            ms.Position = 0;

                            try
                            {
                                // The spinner is stopped before decoding, so it also stops when
                                // decoding fails; SetFaildImg stops it as well.
                                FloorProgress.IsIndeterminate = false;

                                BitmapImage pic = new BitmapImage();
                                pic.SetSource(ms);

                                NomalPic.Source = pic;
                                // Saving is enabled only after a successful decode. Closing the
                                // overlay disables it again.
                                btnSaveImg.IsEnabled = true;
                            }
                            catch (Exception)
                            {
                                SetFaildImg();
                            }
                        }
                        else
                        {
                            SetFaildImg();
                        }
                    }
                    catch (Exception)
                    {
                        SetFaildImg();
                    }
                });
            }
            catch (Exception)
            {
                SetFaildImg();
            }
        }
        #endregion

        #region Other

        /// <summary>
        /// Taps on a TextBlock in the "Segoe WP Semibold" font, and on anything other than a
        /// TextBlock or Border, are marked handled and do nothing. Other TextBlocks and Borders
        /// open the floor page of the selected post, unless its Floor is "1".
        /// </summary>
        private void StackPanel_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            Type type = e.OriginalSource.GetType();
            if (type == typeof(TextBlock))
            {
                if ((e.OriginalSource as TextBlock).FontFamily.Source == "Segoe WP Semibold")
                {
                    e.Handled = true;
                }
                else
                {
                    PostListModel model = list.SelectedItem as PostListModel;
                    if (model.Floor != "1")
                    {
                        ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum = model;
                        ViewModelLocator.Instance.FavoLikeViewModel.ToFloorPageCommand.Execute(model.Id);
                    }
                }
            }
            else if (type == typeof(Border))
            {
                PostListModel model = list.SelectedItem as PostListModel;
                if (model.Floor != "1")
                {
                    ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum = model;
                    ViewModelLocator.Instance.FavoLikeViewModel.ToFloorPageCommand.Execute(model.Id);
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Focus moves from the list to the first Control among its visual ancestors, as listed by
        /// GetVisualAncestors.
        /// </summary>
        private void list_GotFocus(object sender, RoutedEventArgs e)
        {
            Control targetControl = Utility.ExtensionClass.GetVisualAncestors(list).FirstOrDefault(ancestor => ancestor is Control) as Control;
            if (targetControl != null)
            {
                targetControl.Focus();
            }
        }

        private void btnSaveImg_Click(object sender, RoutedEventArgs e)
        {
            if (NomalPic.Source != null)
            {
                // The file name is the current time as a FileTime number, so each save gets its
                // own name.
                SaveImage(DateTime.Now.ToFileTime().ToString(), NomalPic.Source as BitmapImage);
            }
        }
        /// <summary>
        /// Re-encodes the shown bitmap as a JPEG at quality 100 into memory, rewinds it, and saves
        /// it to the media library. A toast reports success or failure.
        /// </summary>
        private void SaveImage(String fileName, BitmapImage source)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                try
                {
                    MediaLibrary library = new MediaLibrary();

                    WriteableBitmap wBitmap = new WriteableBitmap(source);
                    wBitmap.SaveJpeg(stream, wBitmap.PixelWidth, wBitmap.PixelHeight, 0, 100);

                    stream.Seek(0, SeekOrigin.Begin);

                    stream.Seek(0, SeekOrigin.Current);

                    library.SavePicture(fileName, stream);

                    stream.Close();
                    Utilities.ShowToastPrompt("", "保存图片成功");
                }
                catch
                {
                    Utilities.ShowToastPrompt("", "保存图片失败");
                }
                finally
                {
                    stream.Close();
                }
            }
        }
        #endregion

        /// <summary>
        /// Stops the spinner and shows a packaged placeholder picture. The save button is left as
        /// it was.
        /// </summary>
        private void SetFaildImg()
        {
            FloorProgress.IsIndeterminate = false;
            BitmapImage loadimg = new BitmapImage();
            loadimg.UriSource = new Uri("/Images/loadimg.jpg", UriKind.Relative);
            NomalPic.Source = loadimg;
        }
    }
}
