/*
 * Start menu item that adds nothing to BeautificationBaseJsonModel's inherited fields.
 */
namespace Wallpaper.DataSource.Model
{
    public class StartMenuJsonModel : BeautificationBaseJsonModel
    {
    }
}
