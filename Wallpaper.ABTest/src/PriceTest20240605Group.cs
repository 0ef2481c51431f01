/*
 * Group names for a three-way test; A is the zero-value member.
 */
namespace Wallpaper.ABTest.Group
{
    public enum PriceTest20240605Group
    {
        A,
        B,
        C
    }
}
