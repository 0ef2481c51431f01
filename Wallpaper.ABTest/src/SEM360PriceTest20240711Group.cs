/*
 * Group names for a two-way test; A is the zero-value member.
 */
namespace Wallpaper.ABTest.Group
{
    public enum SEM360PriceTest20240711Group
    {
        A,
        B
    }
}
