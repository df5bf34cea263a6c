using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace VelvoLio.Convertor
{
    /// <summary>
    /// 有值时显示，空值时折叠
    /// </summary>
    public class ValueToImgVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null || string.IsNullOrEmpty(value.ToString()) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
