/*
 * Shows an element only when the bound value's text is one of the space-separated states in
 * ConverterParameter. For example, value 2 with parameter "1 2" gives Visible. A null value is
 * always Collapsed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AlwaysOnline.View
{
    /// <summary>
    /// 状态显示：绑定的状态是参数中列出的某个值（空格分隔）时可见，否则折叠
    /// </summary>
    public class StateVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && ((string)parameter).Split(' ').Contains(value.ToString()) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
