/*
 * Lets the user write a new thread with a title, text, emoticon tags and an optional photo, and
 * sends it through the shared FavoLikeViewModel. Without a photo, publishing posts at once. With a
 * photo, the chosen stream is uploaded first, and the post is made only when the view model sends
 * the "ThemeUploadSuccess" message. An "AddThemeNeedVCode" message opens the verification-code
 * panel, and publishing with a code typed in posts directly. The third application bar button
 * switches between the emoticon panel and the keyboard. Its caption is the switch state that the
 * focus, back-key and button handlers read and reset.
 */
using VelvoLio.Model;
using VelvoLio.Model.SubModel;
using VelvoLio.Utility;
using VelvoLio.ViewModel;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using GalaSoft.MvvmLight.Messaging;

namespace VelvoLio.View
{
    public partial class AddThemePage : PhoneApplicationPage
    {
        public AddThemePage()
        {
            InitializeComponent();

            // Registration happens once per page instance, before the page is shown;
            // btnPublish_Click clears and repeats it for each photo upload.
            RegisterMessage();
            faceUC.FaceList.Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(FaceList_Tap);
            // Chooses the photo size requested from the chooser, always in a 4:3 height-to-width
            // ratio: setting 0 gives 600x450, 1 gives 500x375 and 2 gives 400x300. Any other value
            // keeps the field defaults of 400x300.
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
            // The face list is filled and bound in a queued dispatcher call, so the title box
            // takes focus before this work runs.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // The shared view model keeps its face list, so AddFace runs only the first time
                // the list is empty.
                if (ViewModelLocator.Instance.FavoLikeViewModel.FaceList.Count <= 0)
                {
                    ViewModelLocator.Instance.FavoLikeViewModel.AddFace();
                }
                faceUC.Visibility = Visibility.Visible;
                faceUC.FaceList.ItemsSource = ViewModelLocator.Instance.FavoLikeViewModel.FaceList;
            });
            txtTitle.Focus();
        }
        #region 表情面板
        private void FaceList_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // SelectedItem is null or not a FaceModel when the tap lands outside an item; nothing
            // is inserted then.
            FaceModel SelectFace = faceUC.FaceList.SelectedItem as FaceModel;

            if (SelectFace != null)
            {
                // Appends the face as a "#(Describe)" tag at the end of the text, not at the
                // caret. A face described as "smile" adds "#(smile)". The caret then moves to the
                // end.
                txtContent.Text = txtContent.Text + "#(" + SelectFace.Describe + ")";
                txtContent.SelectionStart = txtContent.Text.Length;
            }
        }
        #endregion
        private string strPhoto = "";
        private int height = 400;
        private int width = 300;
        private byte[] bytes;
        /// <summary>
        /// Holds the stream of the last chosen photo for the upload; it is disposed only when
        /// another photo replaces it.
        /// </summary>
        private Stream stream;
        #region 消息注册
        private void RegisterMessage()
        {
            #region 验证消息
            // Only a true value opens the panel, and the old code is cleared so a fresh one must
            // be typed.
            Messenger.Default.Register<bool>(this, "AddThemeNeedVCode", (b) =>
            {
                if (b)
                {
                    VCodeGrid.Visibility = Visibility.Visible;
                    txtVCode.Text = "";
                }
            }
            );
            #endregion
            #region 图片上传成功
            // Posts the thread with the current text boxes, so edits made during the upload are
            // what get sent.
            Messenger.Default.Register<bool>(this, "ThemeUploadSuccess", (b) =>
            {
                if (b)
                {
                    ViewModelLocator.Instance.FavoLikeViewModel.AddTheme(txtTitle.Text.Trim(), txtContent.Text.Trim(), "1", txtVCode.Text.Trim()); //发表
                    txtVCode.Text = "";
                    VCodeGrid.Visibility = Visibility.Collapsed;
                    //图片上传后有给发表的消息才能正确跳转
                    Messenger.Default.Unregister<bool>(this, "ThemeUploadSuccess");
                }
            }
            );
            #endregion
        }
        #endregion
        #region 页面切换
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // Only back navigation drops the upload handler, so a success message that arrives
            // after the user leaves cannot post from this page.
            if (e.NavigationMode == NavigationMode.Back)
            {
                App.CurrentPage = string.Empty;

                Messenger.Default.Unregister<bool>(this, "ThemeUploadSuccess");
            }
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            // Each open panel closes on its own press. If both the code panel and the face panel
            // are open, one back press closes both. Cancel keeps the user on the page.
            if (VCodeGrid.Visibility == Visibility.Visible)
            {
                VCodeGrid.Visibility = Visibility.Collapsed;
                txtVCode.Text = "";
                e.Cancel = true;
            }
            //表情面板展开状态按下返回键，自动收起
            if ((faceUC.Visibility == Visibility.Visible) && (faceUC.Height != 0))
            {
                faceUC.Visibility = Visibility.Collapsed;
                (base.ApplicationBar.Buttons[2] as ApplicationBarIconButton).Text = "表情";
                (base.ApplicationBar.Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/like.png", UriKind.Relative);
                e.Cancel = true;
            }
        }
        #endregion
        #region Appbar事件
        /// <summary>
        /// 发表
        /// </summary>
        private void btnPublish_Click(object sender, EventArgs e)
        {
            string Title = txtTitle.Text.Trim();
            string Content = txtContent.Text.Trim();

            if (string.IsNullOrEmpty(Title))
            {
                MessageBox.Show("标题不能为空");
                return;
            }
            // Text may be empty only when a photo is attached. A title is always required.
            if (string.IsNullOrEmpty(Content) && imgUpload.Source == null)
            {
                MessageBox.Show("内容不能为空");
                return;
            }
            this.Focus();//这样可以隐藏软键盘
            // A typed code sends the post directly, with no photo upload, and closes the code
            // panel.
            if (!string.IsNullOrEmpty(txtVCode.Text.Trim()))
            {
                ViewModelLocator.Instance.FavoLikeViewModel.AddTheme(Title, Content,  "1", txtVCode.Text.Trim()); //发表
                txtVCode.Text = "";
                VCodeGrid.Visibility = Visibility.Collapsed;
                return;
            }
            if (imgUpload.Source != null)
            {
                // The thread is posted from the ThemeUploadSuccess handler once the upload
                // succeeds; the handlers are registered anew, since it removed itself after an
                // earlier upload.
                Messenger.Default.Unregister(this);
                RegisterMessage();
                // The stream was rewound after the preview read it, so the upload starts from its
                // first byte.
                ViewModelLocator.Instance.FavoLikeViewModel.UploadPhoto(stream,true);
            }
            else
            {
                ViewModelLocator.Instance.FavoLikeViewModel.AddTheme(Title, Content,  "1", txtVCode.Text.Trim()); //发表
                txtVCode.Text = "";
                VCodeGrid.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 插入图片
        /// </summary>
        private void btnChoosePhoto_Click(object sender, EventArgs e)
        {
            var cameraTask = new PhotoChooserTask();
            cameraTask.ShowCamera = true;
            cameraTask.PixelHeight = height;
            cameraTask.PixelWidth = width;
            cameraTask.Completed += new EventHandler<PhotoResult>(cameraTask_Completed);
            cameraTask.Show();
        }
        private void cameraTask_Completed(object sender, PhotoResult e)
        {
            // Cancelling the chooser keeps the photo and stream picked before.
            if(e.TaskResult == TaskResult.Cancel || e.TaskResult == TaskResult.None)
                return;
            BitmapImage image = new BitmapImage();
            image.SetSource(e.ChosenPhoto);
            imgUpload.Source = image;
            // SetSource reads the stream to build the preview, so the position is reset for the
            // later upload.
            e.ChosenPhoto.Position = 0;
            if (stream != null)
                stream.Dispose();
            stream = e.ChosenPhoto;
        }
        /// <summary>
        /// 表情
        /// </summary>
        private void btnChooseExpression_Click(object sender, EventArgs e)
        {
            // The caption "表情" means the panel is closed. Opening it takes focus from the text
            // boxes so the keyboard hides, and the caption changes to "键盘".
            if ((base.ApplicationBar.Buttons[2] as ApplicationBarIconButton).Text == "表情")
            {
                this.Focus();
                faceUC.Height = 278;
                faceUC.Visibility = Visibility.Visible;
                (base.ApplicationBar.Buttons[2] as ApplicationBarIconButton).Text = "键盘";
                (base.ApplicationBar.Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/Keyboard.png", UriKind.Relative);
            }
            else
            {
                // Closing puts the caret at the end and refocuses the text, bringing the keyboard
                // back in place of the panel.
                txtContent.SelectionStart = txtContent.Text.Length;
                txtContent.Focus();
                faceUC.Visibility = Visibility.Collapsed;
                (base.ApplicationBar.Buttons[2] as ApplicationBarIconButton).Text = "表情";
                (base.ApplicationBar.Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/like.png", UriKind.Relative);
            }
        }
        /// <summary>
        /// 清除图片
        /// </summary>
        private void btnClearPhoto_Click(object sender, EventArgs e)
        {
            // Publishing tests imgUpload.Source, so clearing it is enough to skip the upload. The
            // stream is kept until another photo replaces it.
            imgUpload.Source = null;
        }

        private void txtContent_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the content while the emoticon panel is open closes the panel and restores
            // the emoticon caption.
            if (faceUC.Visibility == Visibility.Visible)
            {
                txtContent.SelectionStart = txtContent.Text.Length;
                txtContent.Focus();
                faceUC.Visibility = Visibility.Collapsed;
                (base.ApplicationBar.Buttons[2] as ApplicationBarIconButton).Text = "表情";
                (base.ApplicationBar.Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/like.png", UriKind.Relative);
            }
        }
        #endregion

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            App.CurrentPage = "AddThemePage";
            // After tombstoning, the page goes back to the main page and the flag is cleared.
            // Otherwise UploadInfo is reset so no photo info from an earlier post carries over.
            if (App.IsTombstone)
            {
                GlobalNavigationService.SafylyToMainPage();
                App.IsTombstone = false;
            }
            else
            {
                ViewModelLocator.Instance.FavoLikeViewModel.UploadInfo = new InfoModel();
            }
        }

        /// <summary>
        /// 刷新验证码
        /// </summary>
        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            // Requests a new code with the same "1" argument that each AddTheme call passes.
            ViewModelLocator.Instance.FavoLikeViewModel.GetVCode("1");
        }

        private void txtContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtContent.Watermark = "";
            txtContent.Watermark = "请输入内容";
        }

        private void txtTitle_GotFocus(object sender, RoutedEventArgs e)
        {
            if (faceUC.Visibility == Visibility.Visible)
            {
                // Unlike the content box, focusing the title only closes the panel and leaves the
                // caret where it is.
                faceUC.Visibility = Visibility.Collapsed;
                (base.ApplicationBar.Buttons[2] as ApplicationBarIconButton).Text = "表情";
                (base.ApplicationBar.Buttons[2] as ApplicationBarIconButton).IconUri = new Uri("/Images/like.png", UriKind.Relative);
            }
        }

        private void txtTitle_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves from the title to an empty content box. Otherwise it takes focus off the
            // boxes so the keyboard hides.
            if (e.Key == Key.Enter)
            {
                if (string.IsNullOrEmpty(txtContent.Text))
                {
                    txtContent.Focus();
                }
                else
                {
                    this.Focus();
                }
            }
        }

        private void txtContent_KeyDown(object sender, KeyEventArgs e)
        {
            // Mirrors the title handler: Enter goes to an empty title, or else hides the keyboard.
            if (e.Key == Key.Enter)
            {
                if (string.IsNullOrEmpty(txtTitle.Text))
                {
                    txtTitle.Focus();
                }
                else
                {
                    this.Focus();
                }
            }
        }
    }
}
