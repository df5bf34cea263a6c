/*
 * Code-behind for the floor reply page, which lists the replies in ListFloor and holds a reply box
 * with an emoticon panel (faceUC) and a verification-code grid. Image_Tap toggles between the
 * panel and the keyboard, and imgChange switches between face1.png and Keyboard.png. Replies go to
 * FavoLikeViewModel.Reply with the floor and id from ReplyForum. The view model answers through
 * the Messenger tokens "FloorNeedVCode" and "FloorReplySuccess", registered in the constructor.
 * Tapping an avatar or a tagged name in the list opens a personal data page; any other tap on a
 * row prefills an @ reply to its author.
 */
#region   using namespaces...
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using VelvoLio.ViewModel;
using VelvoLio.Utility;
using GalaSoft.MvvmLight.Messaging;
using VelvoLio.Model;
using VelvoLio.UC;
using VelvoLio.Model.SubModel;
using GestureEventArgs = System.Windows.Input.GestureEventArgs;
#endregion
namespace VelvoLio.View
{
    public partial class FloorPage : PhoneApplicationPage
    {

        public FloorPage()
        {
            InitializeComponent();
            // Each tap in the emoticon list appends that emoticon's code to the reply text; see
            // FaceList_Tap.
            this.faceUC.FaceList.Tap += FaceList_Tap;

            // Registered once per page instance, with this page as the recipient.
            RegisterMessage();
        }
        /// <summary>
        /// 页面加载完成事件，初始化表情页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues this on the UI thread to run after the handler returns. AddFace
            // runs only when the shared FaceList is empty, so a later visit reuses the same items.
            Deployment.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ViewModelLocator.Instance.FavoLikeViewModel.FaceList.Count <= 0)
                {
                    ViewModelLocator.Instance.FavoLikeViewModel.AddFace();
                }
                // Unless the panel's height is already 278, the first emoticon button tap in
                // Image_Tap sets that height and keeps the panel open instead of closing it.
                this.faceUC.Visibility = Visibility.Visible;
                this.faceUC.FaceList.ItemsSource = ViewModelLocator.Instance.FavoLikeViewModel.FaceList;

            }));
        }
        #region   override methods...
        /// <summary>
        /// 设置标题帖子标题
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            //如果是墓碑模式
            if (App.IsTombstone)
            {
                // On a restore after tombstoning, the page redirects to the main page and returns
                // before reading ReplyForum; clearing the flag lets later navigations here proceed
                // normally.
                GlobalNavigationService.SafylyToMainPage();
                App.IsTombstone = false;
                return;
            }
            //设置标题中楼层，楼层为空时不设置
            if(!string.IsNullOrEmpty(ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum.Floor))
                this.PageTitle.Text = ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum.Floor + "楼";
        }
        #endregion
        #region   RegisterMessage...
        /// <summary>
        /// 注册消息，
        /// </summary>
        private void RegisterMessage()
        {
            //在vm中检查后，向page发送消息，VCode网格的显示
            Messenger.Default.Register<bool>(this, "FloorNeedVCode", (b) =>
                {
                    // Only true shows the grid, and the old code is cleared so it is not sent
                    // again.
                    if (b)
                    {
                        VCodeGrid.Visibility = Visibility.Visible;
                        txtVCode.Text = "";
                    }
                });

            // True clears the sent text; false leaves it in place so it can be edited and sent
            // again.
            Messenger.Default.Register<bool>(this, "FloorReplySuccess", (b) =>
                {
                    if (b) { this.txtContent.Text = ""; }
                });
        }
        #endregion
        #region  FaceList_Tap...
        private void FaceList_Tap(object sender, GestureEventArgs e)
        {
            // SelectedItem is read after the tap, so a tap that leaves no FaceModel selected adds
            // nothing. Example: a Describe of "abc" appends "#(abc)".
            FaceModel face = faceUC.FaceList.SelectedItem as FaceModel;
            if (face != null)
            {
                this.txtContent.Text += "#(" + face.Describe + ")";
                // Puts the caret after the inserted code so typing continues from there.
                this.txtContent.SelectionStart = txtContent.Text.Length;
            }
        }
        #endregion
        #region   TextBox_...
        private void txtContent_Tap(object sender, GestureEventArgs e)
        {
            // Hides the panel and resets the icon to face1.png, so the next button tap opens the
            // panel again.
            if (this.faceUC.Visibility == Visibility.Visible)
            {
                this.faceUC.Visibility = Visibility.Collapsed;
                BitmapImage image = new BitmapImage();
                image.UriSource = new Uri("/Images/face1.png", UriKind.Relative);
                this.imgChange.Source = image;
            }

            this.txtContent.Focus();
        }
        private void txtContent_KeyDown(object sender, KeyEventArgs e)
        {
            // Moving focus to the page takes it off the text box; the key is not marked handled.
            if (e.Key == Key.Enter)
            { this.Focus(); }
        }
        #endregion
        #region  Button_Tap...
        /// <summary>
        /// 表情按钮事件，切换表情面板与键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_Tap(object sender, GestureEventArgs e)
        {
            // Closes only when the panel is showing at Height 278, which the else branch sets,
            // then switches the icon back and refocuses the text box. In any other case, for
            // example hidden or visible at another height after page load, it opens at 278 and
            // shows Keyboard.png.
            if (this.faceUC.Visibility == System.Windows.Visibility.Visible && faceUC.Height == 278) { faceUC.Visibility = Visibility.Collapsed; BitmapImage image = new BitmapImage(); image.UriSource = new Uri("/Images/face1.png", UriKind.Relative); this.imgChange.Source = image; txtContent.Focus(); }
            else
            {
                this.faceUC.Height = 278;
                this.faceUC.Visibility = Visibility.Visible;
                BitmapImage image = new BitmapImage();
                image.UriSource = new Uri("/Images/Keyboard.png", UriKind.Relative);
                this.imgChange.Source = image;
            }
        }
        /// <summary>
        /// 回帖按钮事件，点击事件调用vm中的回复，
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgSubmit_Tap(object sender, GestureEventArgs e)
        {
            // Focus moves to the page first, so the text box loses it before the reply is sent.
            this.Focus();
            if (this.faceUC.Visibility == Visibility.Visible)
            {
                this.faceUC.Visibility = System.Windows.Visibility.Collapsed;
                BitmapImage image = new BitmapImage();
                image.UriSource = new Uri("/Images/face1.png", UriKind.Relative);
                this.imgChange.Source = image;
            }
            if (this.faceUC.Visibility == Visibility.Visible)
                this.faceUC.Visibility = Visibility.Collapsed;
            // Whitespace-only text is rejected, since "   " trims to empty. The untrimmed text is
            // what gets sent.
            if (string.IsNullOrEmpty(this.txtContent.Text.Trim()))
            {
                MessageBox.Show("回复内容不能为空");
                return;
            }
            // Sent with an empty code. If the FloorNeedVCode handler then shows the grid,
            // Button_Click resends this same text with the typed code.
            ViewModelLocator.Instance.FavoLikeViewModel.Reply(this.txtContent.Text, "", ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum.Floor, ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum.Id, "0");

        }
        /// <summary>
        /// 提交验证码按钮事件.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Resends the current text with the typed code and the same floor and id. The grid is
            // cleared and hidden right after the call, without waiting for the result.
            ViewModelLocator.Instance.FavoLikeViewModel.Reply(this.txtContent.Text, this.txtVCode.Text, ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum.Floor, ViewModelLocator.Instance.FavoLikeViewModel.ReplyForum.Id, "0");
            this.txtVCode.Text = "";
            this.VCodeGrid.Visibility = Visibility.Collapsed;
        }
        #endregion
        private void StackPanel_Tap(object sender, GestureEventArgs e)
        {

        }

        /// <summary>
        /// 验证码图片的刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            // Requests a new verification image from the view model, for example when the shown
            // one is unreadable.
            ViewModelLocator.Instance.FavoLikeViewModel.GetVCode("2");
        }

        #region  ListFloor_ItemTap
        /// <summary>
        /// 回复列表中点击事件。如果点击用户头像，或者点击用户名跳转到个人数据界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListFloor_ItemTap(object sender, Telerik.Windows.Controls.ListBoxItemTapEventArgs e)
        {
            // The row comes from SelectedItem, and the element in e.OriginalSource decides the
            // action.
            PostListModel model = this.ListFloor.SelectedItem as PostListModel;
            if (model != null)
            {
                var type = e.OriginalSource.GetType();
                // An exact type match is required, so an element of a derived type falls through
                // to the reply prefill.
                if (type == typeof(Image))
                {
                    Image img = e.OriginalSource as Image;
                    // Tag "Profile" marks the author's avatar, which opens the author's personal
                    // data page.
                    if (img.Tag != null && img.Tag.ToString() == "Profile")
                    {
                        ViewModelLocator.Instance.PersonalDataViewModel.ForumToPersonalDataPageCommand.Execute(model.Author);
                        return;
                    }
                }
                else if (type == typeof(TextBlock))
                {
                    TextBlock txt = e.OriginalSource as TextBlock;
                    if (txt.Tag != null)
                    {
                        if (txt.Tag.ToString() == "Profile")
                        {
                            ViewModelLocator.Instance.PersonalDataViewModel.ForumToPersonalDataPageCommand.Execute(model.Author);
                            return;
                        }
                        else if (txt.Tag.GetType() == typeof(ContentModel))
                        {
                            // A ContentModel tag of Type "4" becomes a UserModel carrying only
                            // NameShow and Id, which is sent to ToPersonalDataPageCommand.
                            ContentModel c = txt.Tag as ContentModel;
                            if (c.Type == "4")
                            {
                                UserModel user = new UserModel();
                                user.NameShow = c.Text;
                                user.Id = c.Uid;
                                ViewModelLocator.Instance.PersonalDataViewModel.ToPersonalDataPageCommand.Execute(user);
                                return;
                            }
                        }
                    }


                }
                // Any other tap, including text with no matching tag, starts a reply to the row's
                // author and replaces what was typed. Example: NameShow "abc" gives "回复@abc :".
                this.txtContent.Text = "回复@" + model.Author.NameShow + " :";
                //将光标聚焦到回复框末尾
                this.txtContent.SelectionStart = txtContent.Text.Length;
                this.txtContent.Focus();
            }
        }
        #endregion
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            // Both checks run on the same press, so one back press closes whatever is open. Back
            // navigates only when neither is open, or when the panel's Height is 0.
            if (this.faceUC.Visibility == Visibility.Visible && faceUC.Height != 0)
            {
                faceUC.Visibility = Visibility.Collapsed;
                BitmapImage image = new BitmapImage();
                image.UriSource = new Uri("/Images/face1.png", UriKind.Relative);
                this.imgChange.Source = image;
                e.Cancel = true;
            }
            if (VCodeGrid.Visibility == Visibility.Visible)
            {
                VCodeGrid.Visibility = Visibility.Collapsed;
                e.Cancel = true;
            }
        }
    }
}
