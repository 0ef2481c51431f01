/*
 * Stand-in for TorlaVex.Common.Enums.DataServicesPlatform of the TorlaVex library: the
 * distribution platform the app reports. Only the members the callers name.
 */
namespace TorlaVex.Common.Enums
{
    public enum DataServicesPlatform
    {
        Official,
        IxneRixWallpaper,
        SemQihoo,
        SemBaidu,
        EVRITRA,
        Store,
        HISENSE,
        联想,
        联想应用商店,
        联想软件商店
    }
}
