using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Wallpaper.Helpers
{
    public static class EvritraHelper
    {
        /// <summary>
		/// 登陆回调
		/// </summary>
		/// <param name="loginInfo">登陆响应JSON字符</param>
		/// <returns>void</returns> 
		[UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void LYSDK_LOGIN_CALLBACK(StringBuilder loginInfo);

        /// <summary>
        /// 登出回调
        /// </summary>
        /// <param name="errorCode">错误码</param>
        /// <returns>void</returns> 
        [UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void LYSDK_LOGOUT_CALLBACK(int errorCode);

        /// <summary>
		/// 初始化SDK
		/// </summary>
		/// <param name="appInfo">AppId等信息的JSON字符串</param>
		/// <param name="login_listener">登陆结果回调</param>
		/// <param name="logout_listener">登出结果回调</param>
		/// <returns>0表成功</returns> 
		[DllImport("LYSDK2.dll", EntryPoint = "LYSDK_LidInit")]
        public static extern int LYSDK_LidInit(string appInfo, LYSDK_LOGIN_CALLBACK login_listener, LYSDK_LOGOUT_CALLBACK logout_listener);

        /// <summary>
        /// 反初始化SDK
        /// </summary>
        /// <returns>0表成功</returns> 
        [DllImport("LYSDK2.dll", EntryPoint = "LYSDK_LidClose")]
        public static extern int LYSDK_LidClose();

        /// <summary>
        /// 获取用户状态
        /// </summary>
        /// <param name="loginInfo">用户信息的Json字符串</param>
        /// <param name="bufLen">可接收待返回值的最大长度</param>
        /// <returns>0：未登录 1：已登录 -1：登陆出现异常（可调用getEvritraIdLastLoginErrorCode方法获取最后一次登陆异常Code）</returns> 
        [DllImport("LYSDK2.dll", EntryPoint = "LYSDK_LidGetLoginStatus")]
        public static extern int LYSDK_LidGetLoginStatus(StringBuilder loginInfo, int bufLen);

        /// <summary>
        /// 触发个人账号登录
        /// </summary>
        /// <param name="hwndParent">Windows平台的parentWnd为UI界面句柄</param>
        /// <returns>0表示成功</returns> 
        [DllImport("LYSDK2.dll", EntryPoint = "LYSDK_LidLogin")]
        public static extern int LYSDK_LidLogin(IntPtr hwndParent=default);

        /// <summary>
        /// 触发个人账号退出
        /// </summary>
        /// <returns>0表成功</returns>
        [DllImport("LYSDK2.dll", EntryPoint = "LYSDK_LidLogout")]
        public static extern int LYSDK_LidLogout();

        /// <summary>
        /// 获取一个固定用户绑定的终端设备唯一标识
        /// </summary>
        /// <param name="appInfo">AppId等信息的JSON字符串</param>
		/// <param name="cDeviceID">我们可以通过此指针返回最终设备ID</param>
		/// <param name="bufLen">可接收待返回值的最大长度</param>
		/// <returns>0表示成功</returns> 
		[DllImport("LYSDK2.dll", EntryPoint = "LYSDK_GetDeviceID")]
        public static extern int LYSDK_GetDeviceID(string appInfo, StringBuilder cDeviceID, int bufLen);
    }
}
