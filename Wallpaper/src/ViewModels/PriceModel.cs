/*
 * Wraps one PrivilegeItem as bindable display data for a price option. The constructor copies the
 * discounted price, turns the category into a label, builds a promotion text, and builds a saving
 * text only for the Eternal category. It then keeps the item so ToPrivilegeItem can hand it back.
 * Each property setter ignores an unchanged value and raises PropertyChanged only on a real
 * change. The category helpers hold no state.
 */
using TorlaVex.Common.Args;
using TorlaVex.Common.Enums;
using TorlaVex.Payment.Model;
using System;

namespace Wallpaper.ViewModels
{
    public class PriceModel : System.ComponentModel.INotifyPropertyChanged
    {
        private double price;

        public double Price
        {
            get { return price; }
            set
            {
                // Doubles are compared exactly, so assigning the same price again raises no event.
                if (price == value)
                    return;
                price = value;
                RaisePropertyChanged(nameof(Price));
            }
        }
        private string vipcategory;

        public string VipCategory
        {
            get { return vipcategory; }
            set
            {
                // The comparison is ordinal and treats two nulls as equal, so setting null twice
                // stays silent.
                if (string.Equals(vipcategory, value, StringComparison.Ordinal))
                    return;
                vipcategory = value;
                RaisePropertyChanged(nameof(VipCategory));
            }
        }
        private string promotion;

        public string Promotion
        {
            get { return promotion; }
            set
            {
                if (string.Equals(promotion, value, StringComparison.Ordinal))
                    return;
                promotion = value;
                RaisePropertyChanged(nameof(Promotion));
            }
        }
        /// <summary>
        /// This field is set directly rather than through a property, so changing it never notifies
        /// listeners.
        /// </summary>
        private PrivilegeItem privilegeItem;

        private string savestring;
        /// <summary>
        /// 原价显示，
        /// </summary>
        public string SaveString
        {
            get { return savestring; }
            set
            {
                if (string.Equals(savestring, value, StringComparison.Ordinal))
                    return;
                savestring = value;
                RaisePropertyChanged(nameof(SaveString));
            }
        }

        public PriceModel(PrivilegeItem pi)
        {
            this.Price = pi.DiscountPrice;
            this.VipCategory = CategoryToString(pi.Category);
            this.Promotion = GetPromotion(pi);
            // For example, an Eternal item with OriginalPrice 30 and DiscountPrice 18 gives the
            // difference 12 inside the text. Every other category gets an empty string.
            this.SaveString = pi.Category == PrivilegeCategory.Eternal ? string.Format("已省{0}元", pi.OriginalPrice - pi.DiscountPrice) : "";
            // The kept item is the same instance that was passed in. Later edits to Price or the
            // labels are not written back to it.
            this.privilegeItem = pi;
        }

        public string GetPromotion(PrivilegeItem pi)
        {
            // Eternal shows the original price, because a per-day figure has no meaning for it.
            if (pi.Category == PrivilegeCategory.Eternal)
            {
               return string.Format("原价{0}元",pi.OriginalPrice);
            }
            else
            {
                // CategoryToDate never returns zero, so the division is safe. For example, Month
                // with DiscountPrice 25 gives 30 days, then 0.8333…, formatted as 0.833. The
                // format keeps at most three decimals and drops trailing zeros.
                int day = CategoryToDate(pi.Category);
                double avg = pi.DiscountPrice / day;
                string avgstr = avg.ToString("0.###");
                return "仅" + avgstr + "元/天";
            }



        }

        public string CategoryToString(PrivilegeCategory pc)
        {
            // Any value not listed falls through to the fallback label instead of throwing.
            string str = pc switch
            {
                PrivilegeCategory.Temporary => "一天会员",
                PrivilegeCategory.ThreeDay => "三天会员",
                PrivilegeCategory.Week => "七天会员",
                PrivilegeCategory.WeekAgain => "周会员",
                PrivilegeCategory.HalfMonth => "半月会员",
                PrivilegeCategory.Month => "月会员",
                PrivilegeCategory.TwoMonth => "二月会员",
                PrivilegeCategory.ThreeMonth => "三月会员",
                PrivilegeCategory.FourMonth => "四月会员",
                PrivilegeCategory.HalfYear => "半年会员",
                PrivilegeCategory.Year => "年会员",
                PrivilegeCategory.twoYear => "二年会员",
                PrivilegeCategory.Year3 => "三年会员",
                PrivilegeCategory.Year4 => "四年会员",
                PrivilegeCategory.Year5 => "五年会员",
                PrivilegeCategory.Eternal => "永久会员",
                _ => "未知"
            };
            return str;
        }

        public int CategoryToDate(PrivilegeCategory pc)
        {
            // Eternal and unlisted values both map to 1. Week and WeekAgain both count 7 days, a
            // month counts 30 days and a year 365.
            int str = pc switch
            {
                PrivilegeCategory.Temporary => 1,
                PrivilegeCategory.ThreeDay => 3,
                PrivilegeCategory.Week => 7,
                PrivilegeCategory.HalfMonth => 15,
                PrivilegeCategory.WeekAgain => 7,
                PrivilegeCategory.Month => 30,
                PrivilegeCategory.TwoMonth => 60,
                PrivilegeCategory.ThreeMonth => 90,
                PrivilegeCategory.FourMonth => 120,
                PrivilegeCategory.HalfYear => 180,
                PrivilegeCategory.Year => 365,
                PrivilegeCategory.twoYear => 730,
                PrivilegeCategory.Year3 => 1095,
                PrivilegeCategory.Year4 => 1460,
                PrivilegeCategory.Year5 => 1825,
                PrivilegeCategory.Eternal => 1,
                _ => 1
            };
            return str;
        }

        public PrivilegeItem ToPrivilegeItem()
        {
            return privilegeItem;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // The null-conditional call makes raising with no subscribers a no-op.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
