/*
 * Stand-in for the signed-in account of the TorlaVex library (AccountManager.CurrentAccount).
 */
using System;

namespace TorlaVex.Common.Models
{
    public class AccountModel
    {
        public string Id { get; set; }

        public string Token { get; set; }

        public string UserName { get; set; }

        public string NickName { get; set; }

        /// <summary>
        /// Base64 image.
        /// </summary>
        public string HeadImage { get; set; }

        public bool IsVip { get; set; }

        public DateTime VipExpired { get; set; }
    }
}
