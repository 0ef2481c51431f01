namespace Wallpaper.MessageModel
{
    /// <summary>
    /// Sent when the sign-in state changes; Ret is true when signed in.
    /// </summary>
    public class LoginMessage
    {
        public bool Ret { get; set; }
    }
}
