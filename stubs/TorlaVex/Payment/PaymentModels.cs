/*
 * Stand-ins for the payment models of the TorlaVex library: a privilege (plan) on sale and the QR code
 * of an open trade.
 */
using System.Threading.Tasks;
using TorlaVex.Common.Enums;
using TorlaVex.ServerCommunicate.CommonModel;

namespace TorlaVex.Payment.Model
{
    public class PrivilegeItem
    {
        public string FunctionId { get; set; }

        public string Description { get; set; }

        public PrivilegeCategory Category { get; set; }

        public double OriginalPrice { get; set; }

        /// <summary>
        /// The share of the original price to pay (1 = no discount).
        /// </summary>
        public double Discount { get; set; }

        public double DiscountPrice => OriginalPrice * Discount;

        public string FormatterPrice { get; set; }

        public string FormatterDiscountPrice { get; set; }

        public string Unit { get; set; }
    }

    public class QRcodeModel
    {
        public string TradeNo { get; set; }

        /// <summary>
        /// The text the QR code shows.
        /// </summary>
        public string QRcode { get; set; }

        public TradeStatus TradeStatus { get; internal set; }

        /// <summary>
        /// Asks the billing service for the trade's status; the stand-in's trades stay unpaid.
        /// </summary>
        public Task UpdateStatusAsync()
        {
            return Task.CompletedTask;
        }
    }
}
