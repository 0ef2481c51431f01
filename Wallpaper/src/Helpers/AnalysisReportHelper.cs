/*
 * Turns each app event into an event name plus key/value pairs and hands it to
 * AnalysisManager.AddEvent. The Report_ methods and ABExperiment_Click only pick the name and the
 * keys. Send builds the dictionary, and Of supplies the shared wallpaper fields.
 */
using System;
using System.Linq;
using TorlaVex.Analysis;
using TorlaVex.Common.Enums;

namespace Wallpaper.Helpers
{
    /// <summary>
    /// The app's analytics events, each sent with its values to the analytics service.
    /// </summary>
    public static class AnalysisReportHelper
    {
        /// <summary>
        /// The platform is sent by its enum member name, not its number.
        /// </summary>
        public static void Report_Start(DataServicesPlatform platform) => Send("Start", ("platform", platform.ToString()));

        public static void Report_Exit() => Send("Exit");

        /// <summary>
        /// A null exception still sends the event, with all three values null.
        /// </summary>
        public static void Report_Exception(Exception exception) => Send("Exception", ("type", exception?.GetType().FullName), ("message", exception?.Message), ("stack", exception?.StackTrace));

        public static void Report_LoginSuccess(string userName, string nickName) => Send("LoginSuccess", ("userName", userName), ("nickName", nickName));

        public static void Report_FunctionUse(string function) => Send("FunctionUse", ("function", function));

        public static void Report_TypeClick(string type) => Send("TypeClick", ("type", type));

        public static void Report_WallpaperView(Models.Wallpaper wallpaper) => Send("WallpaperView", Of(wallpaper));

        public static void Report_SetWallpaperClick() => Send("SetWallpaperClick");

        public static void Report_WallpaperUse(Models.Wallpaper wallpaper) => Send("WallpaperUse", Of(wallpaper));

        public static void Report_SetLockScreenClick() => Send("SetLockScreenClick");

        public static void Report_LockScreenUse(Models.Wallpaper wallpaper) => Send("LockScreenUse", Of(wallpaper));

        public static void Report_LockScreenEvent(string action) => Send("LockScreenEvent", ("action", action));

        public static void Report_VipPageLoad() => Send("VipPageLoad");

        /// <summary>
        /// The category is sent as its enum name. Amount and success stay boxed as int and bool and
        /// are not turned into strings.
        /// </summary>
        public static void Report_VipBuy(PrivilegeCategory category, int amount, string unit, string platform, string tradeNo, bool success, string purchaseSource)
            => Send("VipBuy", ("category", category.ToString()), ("amount", amount), ("unit", unit), ("platform", platform), ("tradeNo", tradeNo), ("success", success), ("purchaseSource", purchaseSource));

        public static void Report_PurchaseFunction(string purchaseWallpaper, int amount) => Send("PurchaseFunction", ("wallpaper", purchaseWallpaper), ("amount", amount));

        public static void ABExperiment_Click(string label) => Send("ABExperiment_Click", ("label", label));

        public static void Report_UserFeedBack(string evaluation, string feedBack, string contactType, string contactNo)
            => Send("UserFeedBack", ("evaluation", evaluation), ("feedBack", feedBack), ("contactType", contactType), ("contactNo", contactNo));

        /// <summary>
        /// A null wallpaper yields null guid and title values instead of throwing.
        /// </summary>
        static (string, object)[] Of(Models.Wallpaper wallpaper) => new (string, object)[] { ("guid", wallpaper?.GUID), ("title", wallpaper?.Title) };

        static void Send(string name, params (string Key, object Value)[] values)
        {
            // Keys must be distinct within one call, because ToDictionary throws on a duplicate.
            // Every call here passes distinct keys. Null values are passed through as they are.
            AnalysisManager.AddEvent(name, values.ToDictionary(v => v.Key, v => v.Value));
        }
    }
}
