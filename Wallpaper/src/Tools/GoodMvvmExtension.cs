/*
 * Adds an extension that casts any object to a given ViewModelBase type with as, giving null
 * instead of throwing when the type does not match.
 */
using GalaSoft.MvvmLight;

namespace Wallpaper.Tools
{
    public static class GoodMvvmExtension
    {
        /// <summary>
        /// 可以无需造型直接使用的强制类型转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T AsViewModel<T>(this object obj) where T : GalaSoft.MvvmLight.ViewModelBase
        {
            return obj as T;
        }

    }
}
