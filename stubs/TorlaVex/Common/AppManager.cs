/*
 * Stand-in for Torlavex.AppBase.AppManager of the TorlaVex library: the app's handle on the
 * library's remote A/B service. Not rebuilt: this stand-in's service assigns nobody to a role.
 */
namespace Torlavex.AppBase
{
    public class AppManager
    {
        public static AppManager Current { get; } = new AppManager();

        public ABTestService ABTest { get; } = new ABTestService();
    }

    public class ABTestService
    {
        /// <summary>
        /// Whether the user belongs to the group of the test; the stand-in has no assignments.
        /// </summary>
        public bool IsRole(string testName, string groupName)
        {
            return false;
        }
    }
}
