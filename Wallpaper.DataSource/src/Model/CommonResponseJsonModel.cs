/*
 * Internal class with no members, so it carries no data.
 */
namespace Wallpaper.DataSource.Model
{
    class CommonResponseJsonModel
    {
    }
}
