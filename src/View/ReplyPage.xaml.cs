/*
 * Composes a reply from text, emoticons, an optional photo and a verification code, and sends it
 * through FavoLikeViewModel. A reply with a photo takes two steps: UploadPhoto runs first, and the
 * "ForumUploadSuccess" message then calls Reply with the current text. App bar button 2 swaps
 * between the emoticon panel (faceUC) and the keyboard, and its label also records which one is
 * showing. The picked photo's stream stays in a field until a new pick replaces it, and the photo
 * chooser's size comes from the upload-quality setting.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Threading;
using VelvoLio.Utility;
using VelvoLio.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace VelvoLio.View
{
    public partial class ReplyPage : PhoneApplicationPage
    {
        /// <summary>
        /// This is the default pixel size asked of the photo chooser; it equals quality 2 and is
        /// kept for any quality value outside 0 to 2.
        /// </summary>
        private int height = 400;
        private int width = 300;
        private Stream stream;
        public ReplyPage()
        {
            InitializeComponent();
            RegisterMessage();
            faceUC.FaceList.Tap += new EventHandler<GestureEventArgs>(FaceList_Tap);
            // Quality 0, 1 and 2 give 600×450, 500×375 and 400×300, all in the same 4:3
            // height-to-width ratio.
            switch (StorageSettings.UploadQuality.Value)
            {
                case 0:
                    height = 600;
                    width = 450;
                    break;
                case 1:
                    height = 500;
                    width = 375;
                    break;
                case 2:
                    height = 400;
                    width = 300;
                    break;
            }
        }
        
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // This work is queued on the dispatcher, so it runs after txtContent.Focus below; the
            // faces are added only while FaceList is empty, so they are built once per view-model
            // lifetime.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (ViewModelLocator.Instance.FavoLikeViewModel.FaceList.Count <= 0)
                    {
                        ViewModelLocator.Instance.FavoLikeViewModel.AddFace();
                    }
                    faceUC.Visibility = System.Windows.Visibility.Visible;
                    faceUC.FaceList.ItemsSource = ViewModelLocator.Instance.FavoLikeViewModel.FaceList;
                });
            txtContent.Focus();
        }
        
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            // Only on back navigation is the pending upload handler dropped, so an upload that
            // finishes after the page is left no longer calls Reply from it.
            if (e.NavigationMode == NavigationMode.Back)
            {
                Messenger.Default.Unregister<bool>(this, "ForumUploadSuccess");
            }
        }
        private void FaceList_Tap(object sender, GestureEventArgs e)
        {
            VelvoLio.Model.FaceModel face = faceUC.FaceList.SelectedItem as VelvoLio.Model.FaceModel;
            if (face != null)
            {
                // The emoticon is appended at the end of the text, not at the caret, and the caret
                // is moved to the end; a Describe of "x" adds "#(x)".
                txtContent.Text = txtContent.Text + "#(" + face.Describe + ")";
                txtContent.SelectionStart = txtContent.Text.Length;
            }
        }
        private void RegisterMessage()
        {
            // A true message opens the code-entry grid with an empty field; a false one is
            // ignored.
            Messenger.Default.Register<bool>(this, "ReplyNeedVCode", b => 
            {
                if (b)
                {
                    VCodeGrid.Visibility = System.Windows.Visibility.Visible;
                    txtVCode.Text = "";
                }
            });
            // After the photo upload succeeds, the reply text is sent; the handler then
            // unregisters itself, so one upload sends one reply. Each upload registers it anew.
            Messenger.Default.Register<bool>(this, "ForumUploadSuccess", b =>
            {
                if (b)
                {
                    // The text and code are read when the message arrives, so edits made during
                    // the upload are included in the reply.
                    ViewModelLocator.Instance.FavoLikeViewModel.Reply(txtContent.Text.Trim(), txtVCode.Text.Trim(), "", "", "0");
                    txtVCode.Text = "";
                    VCodeGrid.Visibility = Visibility.Collapsed;
                    Messenger.Default.Unregister<bool>(this, "ForumUploadSuccess");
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
            // UploadInfo gets a new InfoModel on each normal arrival, so nothing from an earlier
            // upload is left in it.
            ViewModelLocator.Instance.FavoLikeViewModel.UploadInfo = new VelvoLio.Model.SubModel.InfoModel();
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            // Back first closes the code grid and then the emoticon panel; each of these cancels
            // the navigation, and a single press can close both.
            if (this.VCodeGrid.Visibility == System.Windows.Visibility.Visible)
            {
                this.VCodeGrid.Visibility = System.Windows.Visibility.Collapsed;
                txtVCode.Text = "";
                e.Cancel = true;
            }
            // The panel counts as open only when it is visible and its Height isn't 0.
            if (faceUC.Visibility == System.Windows.Visibility.Visible && faceUC.Height != 0)
            {
                faceUC.Visibility = System.Windows.Visibility.Collapsed;
                (this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).Text = "表情";
                (this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/like.png", UriKind.Relative);
                e.Cancel = true;
            }
            // Only when neither panel was closed does Back leave the page, and StopReply ends any
            // reply in progress.
            if (!e.Cancel)
            {
                //回帖停止
                ViewModelLocator.Instance.FavoLikeViewModel.StopReply();
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // This button sends the text and code directly, with no empty check and no photo
            // upload.
            ViewModelLocator.Instance.FavoLikeViewModel.Reply(txtContent.Text.Trim(), txtVCode.Text.Trim(), "", "", "0");
        }

        private void btnChoosePhoto_Click(object sender, EventArgs e)
        {
            // ShowCamera lets the user take a new picture, and PixelHeight and PixelWidth ask the
            // chooser for the size picked from the quality setting.
            PhotoChooserTask task = new PhotoChooserTask();
            task.ShowCamera = true;
            task.PixelHeight = height;
            task.PixelWidth = width;
            task.Completed += new EventHandler<PhotoResult>(cameraTask_Completed);
            task.Show();
        }


        private void cameraTask_Completed(object sender, PhotoResult e)
        {
            this.Focus();

            // A cancelled or empty result keeps the previous preview and stream.
            if(e.TaskResult == TaskResult.Cancel || e.TaskResult == TaskResult.None)
            {
                return;
            }

            //展示
            BitmapImage img = new BitmapImage();
            img.SetSource(e.ChosenPhoto);
            this.imgUpload.Source = img;
            
            // SetSource reads the stream and moves its position, so it is rewound to 0 so that a
            // later UploadPhoto reads the whole photo.
            e.ChosenPhoto.Position = 0;
            if (stream != null)
            {
                // The previous photo's stream is disposed before the new one takes its place, so
                // only one is held at a time.
                stream.Dispose();
            }
            stream = e.ChosenPhoto;
            
        }

        private void btnChooseExpression_Click(object sender, EventArgs e)
        {
            // The "表情" label means the panel is closed: focusing the page hides the keyboard and
            // opens the panel at height 278. The other label means the panel is open: it is closed
            // and the text box gets focus back, with the caret at the end.
            if ((this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).Text == "表情")
            {
                this.Focus();
                faceUC.Height = 278;
                faceUC.Visibility = System.Windows.Visibility.Visible;
                (this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).Text = "键盘";
                (this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/Keyboard.png", UriKind.Relative);
            }
            else
            {
                txtContent.SelectionStart = txtContent.Text.Length;
                txtContent.Focus();
                faceUC.Visibility = System.Windows.Visibility.Collapsed;
                (this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).Text = "表情";
                (this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/like.png", UriKind.Relative);
            }
        }

        private void btnClearPhoto_Click(object sender, EventArgs e)
        {
            // btnReply decides whether to upload by imgUpload.Source, so clearing the preview
            // makes the next send text-only.
            this.imgUpload.Source = null;
        }

        private void txtContent_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the text box while the emoticon panel is open closes the panel and resets
            // button 2 to its "表情" state.
            if (faceUC.Visibility == System.Windows.Visibility.Visible)
            {
                txtContent.SelectionStart = txtContent.Text.Length;
                txtContent.Focus();
                faceUC.Visibility = System.Windows.Visibility.Collapsed;
                (this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).Text = "表情";
                (this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/like.png", UriKind.Relative);
            }
        }

        private void btnReply_Click(object sender, EventArgs e)
        {
            string content = txtContent.Text.Trim();
            // Sending is refused only when the trimmed text is empty and there is also no photo
            // preview.
            if (string.IsNullOrEmpty(content) && imgUpload.Source == null)
            {
                MessageBox.Show("内容不能为空");
                return;
            }
            this.Focus();//收键盘

            // A non-empty code comes first: Reply is sent at once and any picked photo isn't
            // uploaded on this path.
            if (!string.IsNullOrEmpty(txtVCode.Text.Trim()))
            {
                ViewModelLocator.Instance.FavoLikeViewModel.Reply(content, txtVCode.Text.Trim(), "", "", "0");
                txtVCode.Text = "";
                VCodeGrid.Visibility = Visibility.Collapsed;
            }
            else if (imgUpload.Source != null)
            {

                // Unregister(this) drops all of this page's registrations, and RegisterMessage
                // adds both back, so exactly one "ForumUploadSuccess" handler is waiting for this
                // upload.
                Messenger.Default.Unregister(this);
                RegisterMessage();
                ViewModelLocator.Instance.FavoLikeViewModel.UploadPhoto(stream, false);
            }
            else
            {
                ViewModelLocator.Instance.FavoLikeViewModel.Reply(content, txtVCode.Text.Trim(), "", "", "0");
                txtVCode.Text = "";
                VCodeGrid.Visibility = Visibility.Collapsed;
            }
        }

        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.Instance.FavoLikeViewModel.GetVCode("2");
        }

        private void txtContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            // On every change the Watermark is cleared and then set back to its prompt text.
            txtContent.Watermark = "";
            txtContent.Watermark = "请输入内容";
        }

        private void txtContent_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the page, which hides the keyboard.
            if (e.Key == Key.Enter)
            {
                this.Focus();
            }
        }

        
    }
}
