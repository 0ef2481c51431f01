namespace Wallpaper.Models.JsonModels
{
    /// <summary>
    /// Alipay's period units of a recurring deduction.
    /// </summary>
    public enum PeriodEnum
    {
        DAY,
        MONTH
    }

    /// <summary>
    /// One recurring-subscription plan; amounts in fen.
    /// </summary>
    public class AlipaySigningConfigModel
    {
        public string Name { get; set; }
        public int SingleAmount { get; set; }
        public int FirstTimePrice { get; set; }
        public int ExecuteTimeOffSet { get; set; }
        public PeriodEnum PeriodType { get; set; }
        public string Period { get; set; }
        public string Subject { get; set; }
        public string VipLength { get; set; }
        public string SubMerchantName { get; set; }
        public string SubMerchantServiceName { get; set; }
        public string SubMerchantServiceDescription { get; set; }
        public string SignScene { get; set; }
    }

    /// <summary>
    /// The request for the first payment of a subscription plan, signed for the account.
    /// </summary>
    public class AlipaySigningModel : AccountRequestModel
    {
        public AlipaySigningConfigModel plan { get; set; }

        public static AlipaySigningModel GetAlipaySigningModel(AlipaySigningConfigModel config)
        {
            return new AlipaySigningModel { plan = config };
        }
    }
}
