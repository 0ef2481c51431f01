/*
 * Lists every price-test group name, with Default as value zero; the System.ComponentModel import
 * supplies the Description attributes that label ContrastPrice and ExperimentPrice.
 */
using System.ComponentModel;

namespace Wallpaper.ABTest.Group
{
    public enum PriceTestGroup
    {
        Default,
        Contrast,
        NewPrice, NewPrice2, NewPrice3, NewPrice4,
        Price_2_2_8, Contrast_2_2_8, Price2_2_2_8, Price3_2_2_8,
        Price_2_3_1, Contrast_2_3_1,

        [Description("对照组")]
        ContrastPrice,
        [Description("实验组")]
        ExperimentPrice,

        TestGroupA, TestGroupG, TestGroupH, TestGroupI, TestGroupJ, TestGroupK,
        A0, A1, A2, A3, A4,
        Summer
    }
}
