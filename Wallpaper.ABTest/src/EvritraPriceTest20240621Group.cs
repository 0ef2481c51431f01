/*
 * Group names for a three-way test; A is the zero-value member.
 */
namespace Wallpaper.ABTest.Group
{
    public enum EvritraPriceTest20240621Group
    {
        A,
        B,
        C
    }
}
