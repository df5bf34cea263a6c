/*
 * Gives views one shared access point to the app's view models. Instance finds the locator in the
 * application resources under the key "Locator", and each view model is created on first access.
 * The view models live in static fields, so every locator object hands out the same ones. Each
 * Clear method cleans up its view model and drops it, and the next access builds a new one.
 */
using System.Windows;

namespace VelvoLio.ViewModel
{
    public class ViewModelLocator
    {
        private static ViewModelLocator instance = null;

        public ViewModelLocator()
        {

        }

        /// <summary>
        /// The lookup is cached once it succeeds. While the "Locator" resource is missing or not a
        /// ViewModelLocator, this returns null and tries again on the next call.
        /// </summary>
        public static ViewModelLocator Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Application.Current.Resources["Locator"] as ViewModelLocator;
                }
                return instance;
            }
        }
        #region
        private static LogRegViewModel _logRegViewModel = null;
        public LogRegViewModel LogRegViewModel
        {
            get
            {
                if (_logRegViewModel == null)
                {
                    _logRegViewModel = new LogRegViewModel();
                }
                return _logRegViewModel;
            }
        }
        /// <summary>
        /// 清除
        /// </summary>
        public static void ClearLogRegViewModel()
        {
            // Dereferences the field without a check, so it must be called only after
            // LogRegViewModel has been read at least once since the last clear.
            _logRegViewModel.Cleanup();
            _logRegViewModel = null;
        }
        #endregion

        #region
        private static FavoLikeViewModel _favoLikeViewModel = null;
        public FavoLikeViewModel FavoLikeViewModel
        {
            get
            {
                if (_favoLikeViewModel == null)
                {
                    _favoLikeViewModel = new FavoLikeViewModel();
                }
                return _favoLikeViewModel;
            }
        }
        /// <summary>
        /// 清除
        /// </summary>
        public static void ClearFavoLikeViewModel()
        {
            // Same precondition: FavoLikeViewModel must have been created; afterwards the page's
            // next access gets a fresh instance with empty lists.
            _favoLikeViewModel.Cleanup();
            _favoLikeViewModel = null;
        }
        #endregion

        #region
        private static PersonalDataViewModel _personalDataViewModel = null;
        public PersonalDataViewModel PersonalDataViewModel
        {
            get
            {
                if (_personalDataViewModel == null)
                {
                    _personalDataViewModel = new PersonalDataViewModel();
                }
                return _personalDataViewModel;
            }
        }
        /// <summary>
        /// 清除
        /// </summary>
        public static void ClearPersonalDataViewModel()
        {
            // Requires that PersonalDataViewModel was created; the concern page's next command use
            // then builds a new one.
            _personalDataViewModel.Cleanup();
            _personalDataViewModel = null;
        }
        #endregion
    }
}
