// Stand-in for the Aliyun OSS SDK's object tag (not served here): plain, the app only names the type.
namespace Aliyun.OSS
{
    public class Tag
    {
    }
}
