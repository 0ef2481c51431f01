/*
 * Stand-in for the trade status of the TorlaVex library's payment server.
 */
namespace TorlaVex.ServerCommunicate.CommonModel
{
    public enum TradeStatus
    {
        NotPaid,
        Success
    }
}
