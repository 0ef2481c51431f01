/*
 * Three wallpaper play states: Playing, AutoPause and ManulPause.
 */
namespace Wallpaper.Models
{
    public enum WallpaperPlayStatus
    {
        Playing,
        AutoPause,
        ManulPause
    }
}
