/*
 * Keeps one lazily created helper that chooses, on Init, which IDataSource serves the app and then
 * starts it. An overseas build with no publish channel gets AbroadOssDataSource. Otherwise, role B
 * of the data-source AB test gets TencentDataSource and any other role gets OssDataSource. Any
 * exception while deciding also falls back to OssDataSource. dataSource stays null until Init
 * runs.
 */
using Torlavex.AppBase;
using Torlavex.Models.App;
using System;
using System.Threading.Tasks;

namespace Wallpaper.DataSource.Helper;

public class Tencent_Oss_DataSourceHelper
{
    /// <summary>
    /// Lazy&lt;T&gt; in its default mode builds the instance once, even when several threads ask
    /// for it at the same time.
    /// </summary>
    private static readonly Lazy<Tencent_Oss_DataSourceHelper> _instance = new Lazy<Tencent_Oss_DataSourceHelper>(() => new Tencent_Oss_DataSourceHelper());

    /// <summary>
    /// 若用户在海外版程序发布无应用商店渠道(海外渠道)使用阿里OSS
    /// 默认使用AB测试切换数据流
    /// 若AB测试失效默认使用阿里OSS
    /// </summary>
    public IDataSource? dataSource { get; set; }

    private Tencent_Oss_DataSourceHelper()
    {

    }
    public static Tencent_Oss_DataSourceHelper Instance => _instance.Value;

    public Task Init()
    {
        try
        {
            if (Wallpaper.Config.AppConfigManager.PackageChannel == PublishPlatform.无 && Wallpaper.Config.AppConfigManager.IsAbroad)
            {
                dataSource = new AbroadOssDataSource();
            }
            else
            {
                //仅自动切换数据流
                if (AppManager.Current.ABTest.IsRole("DataSourceText20250401", "B"))
                {
                    dataSource = new TencentDataSource();
                }
                else
                {
                    dataSource = new OssDataSource();
                }
            }
        }
        catch
        {
            dataSource = new OssDataSource();
        }
        // Every branch above assigns dataSource, so this call never sees null. Calling Init again
        // replaces the source with a fresh one and initializes that one.
        return dataSource.Init();
    }
}
