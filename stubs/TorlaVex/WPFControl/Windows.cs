/*
 * Stand-ins for the windows of the TorlaVex library: the customer-service dialog and the
 * phone-number binding view. Plain windows that show what they are for.
 */
using System.Windows;

namespace TorlaVex.WPFControl.Controls
{
    public class CustomerServiceDialog : Window
    {
        public CustomerServiceDialog()
        {
            Title = "客服";
            Width = 360;
            Height = 240;
            Content = "客服";
        }
    }
}

namespace TorlaVex.Users.AiurBetaManage
{
    public class BindingPhoneNumberView : Window
    {
        public BindingPhoneNumberView()
        {
            Title = "绑定手机号";
            Width = 360;
            Height = 240;
            Content = "绑定手机号";
        }
    }
}
