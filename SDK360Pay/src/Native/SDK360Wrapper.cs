/*
 * Routes every SDK call to the x64 or x86 import class by checking Environment.Is64BitProcess on
 * each call, so one build loads whichever native DLL matches the running process. Arguments pass
 * straight through. Request structs arrive by value and are handed on by ref to the local copy, so
 * a native write to a request never reaches the caller.
 */
using System;

namespace SDK360Pay.Native
{
    static class SDK360Wrapper
    {
        /// <summary>
        /// Taking EnvInfo by value lets callers pass a freshly built struct; the ref goes to this
        /// method's own copy.
        /// </summary>
        public static int SDK360_Init(EnvInfo pEnvInfo)
        {
            if (Environment.Is64BitProcess)
            {
                return SDK360x64.SDK360_Init(ref pEnvInfo);
            }
            else
            {
                return SDK360x86.SDK360_Init(ref pEnvInfo);
            }
        }

        public static int SDK360_UnInit()
        {
            if (Environment.Is64BitProcess)
            {
                return SDK360x64.SDK360_UnInit();
            }
            else
            {
                return SDK360x86.SDK360_UnInit();
            }
        }

        /// <summary>
        /// Only the response travels by ref all the way back, which is how the caller gets the
        /// struct the native call filled. The returned uint is what the helper stores as the
        /// ticket.
        /// </summary>
        public static uint SDK360_Pay(OderRequest fpOrderRequest, ref OderResponse fpOrderResponse, SDK360_PAYSTATUS_CALLBACK fnPayStatusCallBack)
        {
            if (Environment.Is64BitProcess)
            {
                return SDK360x64.SDK360_Pay(ref fpOrderRequest, ref fpOrderResponse, fnPayStatusCallBack);
            }
            else
            {
                return SDK360x86.SDK360_Pay(ref fpOrderRequest, ref fpOrderResponse, fnPayStatusCallBack);
            }
        }

        /// <summary>
        /// The callback delegates are passed on unchanged. Keeping them reachable until native code
        /// has finished with them is up to the caller.
        /// </summary>
        public static uint SDK360_AsyncPay(OderRequest fpOrderRequest, SDK360_ORDERRESULT_CALLBACK fnOrderResultCallback, SDK360_PAYSTATUS_CALLBACK fnPayStatusCallback)
        {
            if (Environment.Is64BitProcess)
            {
                return SDK360x64.SDK360_AsyncPay(ref fpOrderRequest, fnOrderResultCallback, fnPayStatusCallback);
            }
            else
            {
                return SDK360x86.SDK360_AsyncPay(ref fpOrderRequest, fnOrderResultCallback, fnPayStatusCallback);
            }
        }

        /// <summary>
        /// Returns the native status code unchanged.
        /// </summary>
        public static int SDK360_CancelPay(uint dwTicket)
        {
            if (Environment.Is64BitProcess)
            {
                return SDK360x64.SDK360_CancelPay(dwTicket);
            }
            else
            {
                return SDK360x86.SDK360_CancelPay(dwTicket);
            }
        }
    }
}
