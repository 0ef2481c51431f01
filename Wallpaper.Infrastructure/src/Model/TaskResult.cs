/*
 * Generic operation results: TaskResult carries a success flag, the method name and a message.
 * TaskResult<T> adds a typed Data value and can be passed wherever a TaskResult is expected.
 */
namespace Wallpaper.Infrastructure.Model
{
    /// <summary>
    /// 通用结果集
    /// </summary>
    public class TaskResult<T>: TaskResult
    {
        /// <summary>
        /// 返回值
        /// </summary>
        public T Data { get; set; }
    }

    /// <summary>
    /// 通用结果
    /// </summary>
    public class TaskResult
    { 
    
        #region （公开）属性

        /// <summary>
        /// Starts false because bool defaults to false.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 方法
        /// </summary>
        public string Method { get; set; }

        public string Message { get; set; }
        #endregion
    }
}
