/*
 * Turns an array of ContentModel items into one paragraph of inline elements. Assigning
 * ContentSource fires OnContentSourceChanged, which calls ParseContentSource. That method clears
 * rich's blocks and adds one element per item according to its Type: plain text, link, emoticon,
 * image or name mention. All text items share one font size, picked once in the constructor from a
 * stored setting. The static face dictionary decides whether an emoticon becomes an image or
 * bracketed text, and images start as a placeholder that an asynchronous download may swap later.
 */
using VelvoLio.Model.SubModel;
using VelvoLio.Utility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.IO;
namespace VelvoLio.UC
{
    /// <summary>
    /// 帖子详情内容解析用户控件
    /// </summary>
    public partial class ForumDetailControl : UserControl
    {
        public ForumDetailControl()
        {
            InitializeComponent();
            // Setting values 0, 1 and 2 map to 27, 25.3 and 24; any other value keeps the field's
            // initial 24. This runs only in the constructor, so a later change to the setting
            // affects only controls created afterwards.
            switch (StorageSettings.ContentFontSize.Value)
            {
                case 0:
                    fontSize = 27;
                    break;
                case 1:
                    fontSize = 25.3;
                    break;
                case 2:
                    fontSize = 24;
                    break;
            }
        }
        #region 依赖属性
        /// <summary>
        /// The change callback re-renders the whole content each time a different array is
        /// assigned; assigning the same array instance again does not fire it.
        /// </summary>
        public static readonly DependencyProperty ContentSourceProperty = DependencyProperty.Register("ContentSourceProperty", typeof(ContentModel[]), typeof(ForumDetailControl), new PropertyMetadata(OnContentSourceChanged));
        public ContentModel[] ContentSource
        {
            get { return (ContentModel[])GetValue(ContentSourceProperty); }
            set { SetValue(ContentSourceProperty, value); }
        }
        private static void OnContentSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ForumDetailControl me = (ForumDetailControl)sender;
            ContentModel[] source = (ContentModel[])e.NewValue;
            me.ParseContentSource(source);
        }
        #endregion
        /// <summary>
        /// 根据Type不同生成不同内容
        /// </summary>
        private void ParseContentSource(ContentModel[] value)
        {
            // rich comes from InitializeComponent; if it is not there yet, the content is dropped
            // rather than queued and stays empty until ContentSource changes again.
            if (rich == null) return;
            // Clearing first keeps a re-render from stacking the old content above the new
            // content.
            rich.Blocks.Clear();
            // All items share this one paragraph so they flow inline; it is added to the blocks
            // only after the loop ends.
            Paragraph p = new Paragraph();
            for (int i = 0; i < value.Length; i++)
            {
                ContentModel cm = value[i];
                //普通文本
                if (cm.Type == "0")
                {
                    // Body text uses the scrollable text block at the full fontSize in black.
                    Nokia.Framework.Libraries.Component.ScrollingText.NokiaScrollableTextBlock stb = new Nokia.Framework.Libraries.Component.ScrollingText.NokiaScrollableTextBlock();
                    stb.Text = cm.Text;
                    stb.FontFamily = new FontFamily("DengXian");
                    stb.FontSize = fontSize;
                    stb.Foreground = new SolidColorBrush(Colors.Black);

                    InlineUIContainer con = new InlineUIContainer();
                    con.Child = stb;
                    p.Inlines.Add(con);
                }
                //网站链接
                else if (cm.Type == "1")
                {
                    TextBlock tx = new TextBlock();
                    tx.Text = cm.Text;
                    tx.Tag = cm;
                    tx.TextWrapping = System.Windows.TextWrapping.Wrap;
                    // Links and mentions are drawn 3 points smaller than body text and lifted by a
                    // -6 top margin; with the default size of 24 they come out at 21.
                    tx.FontSize = fontSize - 3;
                    tx.Margin = new Thickness(0, -6, 0, 0);
                    tx.Foreground = new SolidColorBrush(Color.FromArgb(255, 102, 141, 206));
                    tx.FontFamily = new FontFamily("Segoe WP Semibold");
                    InlineUIContainer con = new InlineUIContainer();
                    con.Child = tx;
                    p.Inlines.Add(con);
                }
                //表情
                else if (cm.Type == "2")
                {
                    if (dic.ContainsKey(cm.Text))
                    {
                        // The fixed height of 30 keeps an emoticon at roughly line height.
                        Grid LayoutRoot = new Grid() { Height = 30 };
                        Image imgFace = new Image();
                        BitmapImage bi = new BitmapImage();
                        bi.UriSource = new Uri("/Images/expression/" + cm.Text + "@2x.png", UriKind.Relative);
                        imgFace.Source = bi;
                        LayoutRoot.Children.Add(imgFace);

                        InlineUIContainer con = new InlineUIContainer();
                        con.Child = LayoutRoot;
                        p.Inlines.Add(con);
                    }
                    else
                    {
                        Nokia.Framework.Libraries.Component.ScrollingText.NokiaScrollableTextBlock stb = new Nokia.Framework.Libraries.Component.ScrollingText.NokiaScrollableTextBlock();
                        stb.Text = "[" + cm.Text + "]";
                        stb.FontFamily = new FontFamily("DengXian");
                        stb.FontSize = fontSize;
                        stb.Foreground = new SolidColorBrush(Colors.Black);

                        InlineUIContainer con = new InlineUIContainer();
                        con.Child = stb;
                        p.Inlines.Add(con);
                    }
                }
                //图片
                else if (cm.Type == "3")
                {
                    //应用设置，是否加载图片
                    if (StorageSettings.ContentPicDisplay.Value)
                    {
                        // With the picture setting off, the image item is skipped entirely, with
                        // no placeholder and no line break. When shown, it has a fixed height of
                        // 200 and displays the local loading picture until the download replaces
                        // it.
                        Image imgContent = new Image();
                        imgContent.Height = 200;
                        imgContent.Tag = cm;
                        imgContent.HorizontalAlignment = HorizontalAlignment.Left;
                        imgContent.VerticalAlignment = VerticalAlignment.Top;
                        imgContent.Margin = new Thickness(0, 12, 0, 12);
                        BitmapImage bi = new BitmapImage();
                        bi.UriSource = new Uri("/Images/loadimg.jpg", UriKind.Relative);
                        imgContent.Source = bi;
                        //从网络下载，判断是'content'类型的图片就替换
                        Deployment.Current.Dispatcher.BeginInvoke(async () =>
                        {
                            // The download runs later on the UI dispatcher, after the image is
                            // already in the paragraph; any exception is swallowed and the
                            // placeholder stays.
                            try
                            {
                                using (Stream stream = await WebHelper.GetStream("http://c.tieba.baidu.com/c/p/img?src=" + cm.Src + "&size=320"))
                                {
                                    // The first 23 bytes are turned into UTF-8 text and compared
                                    // with the marker string. Only data starting with that marker
                                    // is decoded; any other response leaves the placeholder in
                                    // place.
                                    byte[] data = new byte[23];
                                    stream.Read(data, 0, 23);
                                    string name = data.ToStringByUTF8Format();
                                    if (name.Equals("app:tiebaclient;type:0;"))
                                    {
                                        // The whole stream is read again from position 0, and the
                                        // bytes after the 23-byte marker become the image; for a
                                        // 10,023-byte response, 10,000 bytes go to the bitmap.
                                        byte[] newData = new byte[stream.Length];
                                        //将源数据流置为0
                                        stream.Position = 0;
                                        stream.Read(newData, 0, newData.Length);
                                        //删除前23个字符
                                        MemoryStream ms = new MemoryStream();
                                        ms.Write(newData, 23, newData.Length - 23);
                                        // Rewound so the bitmap reads the image from its start.
                                        ms.Position = 0;
                                        BitmapImage bi1 = new BitmapImage();
                                        bi1.SetSource(ms);
                                        imgContent.Source = bi1;
                                        imgContent.Tag = cm;
                                    }
                                }
                            }
                            catch (Exception)
                            { }
                        });
                        InlineUIContainer con = new InlineUIContainer();
                        con.Child = imgContent;
                        //换行
                        p.Inlines.Add("\n");
                        p.Inlines.Add(con);
                    }
                }
                //@名字
                else if (cm.Type == "4")
                {
                    TextBlock tx = new TextBlock();
                    tx.Text = cm.Text;
                    tx.Tag=cm;
                    tx.FontSize = fontSize- 3;
                    tx.Margin = new Thickness(0, -6, 0, 0);
                    tx.Foreground = new SolidColorBrush(Color.FromArgb(255, 102, 141, 206));
                    tx.FontFamily = new FontFamily("Segoe WP Semibold");
                    InlineUIContainer con = new InlineUIContainer();
                    con.Child = tx;
                    p.Inlines.Add(con);
                }
            }
            // This runs after the loop, so an empty array leaves rich holding one empty paragraph.
            rich.Blocks.Add(p);
        }

        /// <summary>
        /// 表情列表
        /// </summary>
        static Dictionary<string, string> dic = VelvoLio.ViewModel.ViewModelLocator.Instance.FavoLikeViewModel.GetFace();
        /// <summary>
        /// Field initializers run before the constructor body, so the switch there can override
        /// this default.
        /// </summary>
        private double fontSize = 24;
    }
}
