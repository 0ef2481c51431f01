/*
 * Stand-in for TorlaVex.Common.Args.LoginStatusArgs (TorlaVex library).
 */
using System;
using TorlaVex.Common.Enums;

namespace TorlaVex.Common.Args
{
    public class LoginStatusArgs : EventArgs
    {
        public LoginStatusArgs(LoginStatus loginStatus)
        {
            LoginStatus = loginStatus;
        }

        public LoginStatus LoginStatus { get; }
    }
}
