/*
 * Shows one picture full screen. OnNavigatedTo adds a size parameter to the "url" query value and
 * starts an HttpWebRequest. The callback moves to the UI dispatcher, checks and strips a 23-byte
 * marker, and decodes the rest into NomalPic. Every failure path, including decode errors reported
 * by the image control, shows a local placeholder through SetFaildImg. Drag and pinch move and
 * scale the shared transform, and tap or hold resets it.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Net;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Input;
using VelvoLio.Utility;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace VelvoLio.View
{
    public partial class ImageDetail : PhoneApplicationPage
    {
        public ImageDetail()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (NavigationContext.QueryString.ContainsKey("url"))
            {
                // "&size=640" is appended directly, so the url value is expected to carry a query
                // string already. Without a url parameter, nothing is loaded.
                GetDetailPic(new Uri(NavigationContext.QueryString["url"] + "&size=640", UriKind.RelativeOrAbsolute));
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
        }

        private void OnTap(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            // Tap, like hold, restores the untransformed view: no offset and scale 1.
            transform.TranslateX = transform.TranslateY = 0;
            transform.ScaleX = transform.ScaleY = 1;
        }

        private void OnHold(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            transform.TranslateX = transform.TranslateY = 0;
            transform.ScaleX = transform.ScaleY = 1;
        }

        private void OnDragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            // Offsets add up over successive deltas, so the picture follows the finger during a
            // drag.
            transform.TranslateX += e.HorizontalChange;
            transform.TranslateY += e.VerticalChange;
        }

        private double initialAngle;
        private double initialScale;

        /// <summary>
        /// Captures the state at pinch start so each later delta is measured against it.
        /// </summary>
        private void OnPinchStarted(object sender, PinchStartedGestureEventArgs e)
        {
            this.initialAngle = transform.Rotation;
            this.initialScale = transform.ScaleX;
        }

        private void OnPinchDelta(object sender, PinchGestureEventArgs e)
        {
            // Scaling starts from the saved scale, not the current one, so ratios do not compound.
            // For example, a start scale of 2 and a DistanceRatio of 1.5 give 3.
            transform.ScaleX = transform.ScaleY = this.initialScale * e.DistanceRatio;
        }
        Point ptPinchPositionStart;

        private void GetDetailPic(Uri uri)
        {
            try
            {
                HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;
                // A non-HTTP URI makes the cast return null. Throwing here sends that case to the
                // catch that shows the placeholder.
                if (request == null)
                {
                    throw new ArgumentException("创建连接失败，请检查网络连接或URL");
                }
                // The response is handled in RequestImageCallBack, with the request itself passed
                // as state.
                request.BeginGetResponse(RequestImageCallBack, request);
            }
            catch
            {
                SetFaildImg();
            }
        }

        public void RequestImageCallBack(IAsyncResult asyncResult)
        {
            try
            {
                Dispatcher d = Deployment.Current.Dispatcher;   //MainThread Dispatcher
                // All work, including EndGetResponse, is posted to the UI dispatcher because
                // NomalPic must be set on the UI thread. Network errors therefore surface inside
                // the lambda's own catch.
                d.BeginInvoke(() =>
                {
                    try
                    {
                        HttpWebRequest webRequest = (HttpWebRequest)asyncResult.AsyncState;  // Get the WebRequest
                        using (HttpWebResponse response = (HttpWebResponse)webRequest.EndGetResponse(asyncResult)) // Load the Response
                        using (Stream stream = response.GetResponseStream())
                        {
                            // Only a stream that starts with the fixed 23-byte text marker is
                            // decoded. Anything else shows the placeholder.
                            byte[] outResult = new byte[23];
                            stream.Read(outResult, 0, 23);
                            string result = outResult.ToStringByUTF8Format();
                            if (result.Equals("app:tiebaclient;type:0;"))
                            {
                                

                                // The stream is read again from the start and copied without the
                                // marker. For example, 1,023 bytes read give a 1,000-byte image.
                                byte[] temp = new byte[stream.Length];
                                stream.Position = 0;
                                stream.Read(temp, 0, temp.Length);
                                MemoryStream ms = new MemoryStream();
                                ms.Write(temp, 23, temp.Length - 23);
                                ms.Position = 0;

                                try
                                {
                                    BitmapImage source = new BitmapImage();
                                    source.SetSource(ms);
                                    NomalPic.Source = source;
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

        private void NomalPic_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // Decode or load errors reported by the image control also end with the placeholder.
            SetFaildImg();
        }

        private void SetFaildImg()
        {
            // The placeholder is a relative app resource, so showing it needs no network.
            BitmapImage source = new BitmapImage();
            source.UriSource = new Uri("/Images/loadimg.jpg", UriKind.Relative);
            NomalPic.Source = source;
        }
    }
}
