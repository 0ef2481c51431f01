/*
 * Run states; Suspend has value 0, so it is the default value.
 */
using System;

namespace Wallpaper.Infrastructure.Enum
{
   public enum RunState
    {
        Suspend = 0, //挂起

        Running = 1,//运行
    }
}
