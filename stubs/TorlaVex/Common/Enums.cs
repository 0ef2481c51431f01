/*
 * Stand-in for the enums of TorlaVex.Common.Enums (TorlaVex library): sign-in state, account kind,
 * privilege category. Only the members the callers name; a state the callers spell in several ways
 * is one value under several names.
 */
using System;

namespace TorlaVex.Common.Enums
{
    public enum LoginStatus
    {
        NotLogin,
        LoginSuccess,

        NoAccount = NotLogin,
        Logged = LoginSuccess,
        Succeeded = LoginSuccess,
        Successed = LoginSuccess,
        Authenticated = LoginSuccess,
        Activate = LoginSuccess
    }

    public enum AccountCategory
    {
        WeChat,
        Alipay,
        Evritra,
        Vip
    }

    /// <summary>
    /// Ordered by length; callers sort plans by it.
    /// </summary>
    public enum PrivilegeCategory
    {
        Temporary,
        ThreeDay,
        Week,
        WeekAgain,
        HalfMonth,
        Month,
        TwoMonth,
        ThreeMonth,
        FourMonth,
        HalfYear,
        Year,
        twoYear,
        Year3,
        Year4,
        Year5,
        Eternal,
        Subscription
    }

    public static class PrivilegeCategoryHelper
    {
        static readonly (int Days, PrivilegeCategory Category)[] s_r_Days =
        {
            (1, PrivilegeCategory.Temporary), (3, PrivilegeCategory.ThreeDay), (7, PrivilegeCategory.Week),
            (15, PrivilegeCategory.HalfMonth), (30, PrivilegeCategory.Month), (60, PrivilegeCategory.TwoMonth),
            (90, PrivilegeCategory.ThreeMonth), (120, PrivilegeCategory.FourMonth), (180, PrivilegeCategory.HalfYear),
            (365, PrivilegeCategory.Year), (730, PrivilegeCategory.twoYear), (1095, PrivilegeCategory.Year3),
            (1460, PrivilegeCategory.Year4), (1825, PrivilegeCategory.Year5)
        };

        /// <summary>
        /// A plan's category from its count: a category name, or a number of days.
        /// </summary>
        public static PrivilegeCategory ToPrivilegeCategory(string count)
        {
            if (Enum.TryParse(count, true, out PrivilegeCategory category) && !int.TryParse(count, out _))
            {
                return category;
            }
            return int.TryParse(count, out var days) ? Array.Find(s_r_Days, d => d.Days == days).Category : default(PrivilegeCategory);
        }
    }

    /// <summary>
    /// The suffix a platform's payments carry.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class PaymentSuffixAttribute : Attribute
    {
        public PaymentSuffixAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
