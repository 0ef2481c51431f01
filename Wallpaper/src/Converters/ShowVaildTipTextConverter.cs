/*
 * Picks a localized tip string from three bound values: a flag, a second flag and an integer error
 * code, in that order. The first flag wins outright. Otherwise, and only while the second flag is
 * false, the error code is sorted into one of three message groups, and the text is looked up by
 * key in the application resources. Any other shape or combination of inputs gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace Wallpaper.Converters
{
    /// <summary>
    /// 是否显示控件组合转换为显示提示文本操作
    /// </summary>
    public class ShowVaildTipTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly three values are needed; a MultiBinding with more or fewer bindings gets
            // null.
            if (values != null && values.Length == 3)
            {
                object value = values[0];
                // Each value is type-checked in turn, so an unset or wrongly typed value returns
                // null instead of throwing on the cast.
                if (value is bool)
                {
                    bool showValid = (bool)value;
                    value = values[1];
                    if (value is bool)
                    {
                        bool showInvalid = (bool)value;
                        value = values[2];
                        if (value is int)
                        {
                            int errorCode = (int)value;
                            // A true first flag returns the damaged-image text whatever the second
                            // flag or the code is.
                            if (showValid)
                                return (App.Current.Resources[@"Recognize_Control_DamageImage"]).ToString();
                            // When the second flag is true, no text is returned for any code.
                            if (!showInvalid)
                            {
                                // Codes not listed in any group, for example 5, fall out of the
                                // switch and end at the null return.
                                switch (errorCode)
                                {
                                    case 282810:
                                    case 216634:
                                    case 216630:
                                    case 1:
                                    case 2:
                                    case 4:
                                        return (App.Current.Resources[@"Recognize_Control_Retry"]).ToString();
                                    case 3:
                                    case 14:
                                    case 18:
                                    case 19:
                                    case 100:
                                    case 110:
                                    case 111:
                                    case 0:
                                        // Zero is grouped here with the network-disconnect codes,
                                        // not treated as success.
                                        return (App.Current.Resources[@"Recognize_Control_Net_Disconnect"]).ToString();
                                    case 216200:
                                    case 216201:
                                    case 216202:
                                    case 216633:
                                    case 282000:
                                    case 282100:
                                    case 282103:
                                        // This group uses the same resource key as the first-flag
                                        // case above.
                                        return (App.Current.Resources[@"Recognize_Control_DamageImage"]).ToString();
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported.
            throw new NotSupportedException();
        }
    }
}
