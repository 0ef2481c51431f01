/*
 * Formats a DateTime as a Chinese lunisolar date string. The string is the year's stem-branch
 * name, then the month name with a leap marker when needed, then the traditional day name. A new
 * calendar object is created on every call.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace Wallpaper.Converters
{
    /// <summary>
    /// 将DateTime转换为文本
    /// </summary>
    internal class LunisolarCalendarConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime)
            {
                DateTime dateTime = (DateTime)value;
                // The default DateTime.MinValue counts as no date and gives null; other dates
                // outside the calendar's supported range make the calendar calls below throw.
                if (dateTime > DateTime.MinValue)
                {
                    ChineseLunisolarCalendar calendar = new ChineseLunisolarCalendar();
                    int year = calendar.GetYear(dateTime);
                    int month = calendar.GetMonth(dateTime);
                    int date = calendar.GetDayOfMonth(dateTime);
                    // GetLeapMonth returns 0 when the year has no leap month, otherwise the
                    // 1-based position of the leap month, and GetMonth numbers every month from
                    // that position on one higher.
                    int leap = calendar.GetLeapMonth(year);
                    StringBuilder result = new StringBuilder();
                    // Subtracting 4 aligns the year with the 10-stem and 12-branch cycles; for
                    // 2024, 2020 % 10 = 0 picks the first stem and 2020 % 12 = 4 picks the fifth
                    // branch.
                    result.Append("甲乙丙丁戊己庚辛壬癸"[(year - 4) % 10]);
                    result.Append("子丑寅卯辰巳午未申酉戌亥"[(year - 4) % 12]);
                    result.Append("年 ");
                    result.Append(leap == month ? "闰" : "");
                    // Months at or after the leap position take the previous name; with leap 5,
                    // month 5 is the leap repeat of the fourth month (index 3) and month 7 is the
                    // sixth month (index 5).
                    result.Append("正二三四五六七八九十冬腊"[(leap > 0 && leap <= month) ? month - 2 : month - 1]);
                    result.Append("月");
                    // Day 20 is handled on its own because the general rule below would pair the
                    // prefix for the twenties with ten.
                    if (date == 20)
                    {
                        result.Append("二十");
                    }
                    else
                    {
                        // Prefix index is 0 for days 1 to 10, 1 for days 11 to 19, 2 for days 21
                        // to 29 and 3 for day 30; day 15 gives prefix 1 and digit 5, day 30 gives
                        // prefix 3 and digit 0.
                        result.Append("初十廿三"[date % 10 == 0 ? (date == 10 ? 0 : date / 10) : date / 10]);
                        result.Append("十一二三四五六七八九"[date % 10]);
                    }
                    return result.ToString();
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
