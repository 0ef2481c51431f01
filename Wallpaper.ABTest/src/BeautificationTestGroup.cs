/*
 * Group names for one A/B test; the first member is value zero.
 */
namespace Wallpaper.ABTest.Group
{
    public enum BeautificationTestGroup
    {
        Default,
        Contrast
    }
}
