/*
 * Holds the name of the message the user interface broadcasts at launch.
 */
namespace Wallpaper.Infrastructure
{
   public struct DefineConstants
    {
        /// <summary>
        /// 广播消息
        /// </summary>
        public static string BROADCAST_MESSAGE = "NPWP_UI_Lauch_Message";
    }
}
