/*
 * Stand-in for Torlavex.Models.App.PublishPlatform of the TorlaVex library: the package's publish
 * channel. Only the members the callers name.
 */
namespace Torlavex.Models.App
{
    public enum PublishPlatform
    {
        无,
        Microsoft
    }
}
