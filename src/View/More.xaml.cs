/*
 * Holds two menu taps. Feedback opens a fixed forum through the theme page command that MainPage
 * also uses, and About navigates to the About page.
 */
using System.Windows.Input;
using Microsoft.Phone.Controls;
using VelvoLio.Utility;
using VelvoLio.ViewModel;

namespace VelvoLio.View
{
    public partial class More : PhoneApplicationPage
    {
        public More()
        {
            InitializeComponent();
        }

        private void FeedBack_Tap(object sender, GestureEventArgs e)
        {
            ViewModelLocator.Instance.FavoLikeViewModel.ToThemePageCommand.Execute("贴吧意见反馈");
        }

        private void About_Tap(object sender, GestureEventArgs e)
        {
            GlobalNavigationService.SafelyNavigateTo("/View/About.xaml");
        }
    }
}
