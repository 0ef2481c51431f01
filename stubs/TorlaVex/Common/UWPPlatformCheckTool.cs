/*
 * Stand-in for TorlaVex.Common.Utility.UWPPlatformCheckTool (TorlaVex library): whether a UWP package
 * runs as a Win32 program. This build is no UWP package.
 */
namespace TorlaVex.Common.Utility
{
    public static class UWPPlatformCheckTool
    {
        public static bool CheckUWPAsWin32()
        {
            return false;
        }
    }
}
