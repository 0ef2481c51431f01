/*
 * Two tutorial kinds: AddingCarousels and FirstTime.
 */
namespace Wallpaper.ViewModels
{
    public enum TutorialEnum
    {
        AddingCarousels,
        FirstTime,
    }
}
