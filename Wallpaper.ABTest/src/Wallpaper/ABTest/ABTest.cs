/*
 * Assigns the current user to a named A/B test group and keeps that choice in the current user's
 * registry. Initialize must run first, because it captures the server group configuration and the
 * platform that both lookup methods read. A lookup returns a group already stored for the test.
 * Otherwise, for the kind of user the method targets, it draws a group by weight from an open
 * matching configuration. It then stores the chosen name, or the enum's zero-value name, and
 * parses it into the enum.
 */
using Microsoft.Win32;
using TorlaVex.Common.Enums;
using System;
using System.Linq;
using Wallpaper.DataSource.Helper;
using Wallpaper.DataSource.Model;

namespace Wallpaper.ABTest
{
    public static class ABTest
    {
        /// <summary>
        /// Set only by Initialize; both lookups throw while it is false.
        /// </summary>
        public static bool IsInitialize = false;
        /// <summary>
        /// Holds what DataSourceHelper.ABGroup returned at Initialize time; the lookups read this
        /// field, not the helper.
        /// </summary>
        public static ABGroup ABGroupInstance;
        /// <summary>
        /// In the new-user lookup, its ToString name is matched against a configuration's
        /// PublishPlatform entries.
        /// </summary>
        public static DataServicesPlatform Platform;

        /// <summary>
        /// Each test's group is stored as a value named after testName under this key, and both
        /// lookup methods share it.
        /// </summary>
        public static string RegPath = @"HKEY_CURRENT_USER\Software\TorlaVex\DynamicWallpaper";

        /// <summary>
        /// 初始化
        /// </summary>
        public static void Initialize(DataServicesPlatform platform)
        {
            ABGroupInstance = DataSourceHelper.ABGroup;
            IsInitialize = true;
            Platform = platform;
        }

        /// <summary>
        /// 获取当前AB测试组(针对新用户)
        /// </summary>
        public static TEnum NewUserGetRoleGroup<TEnum>(string testName, bool isNewUser) where TEnum : struct, Enum
        {
            // Both the configuration and the platform come from Initialize, so a lookup cannot
            // proceed without it.
            if (!IsInitialize)
            {
                throw new Exception("请先调用Initialize初始化");
            }
            // A group stored by an earlier call wins; with a null default, a missing value or key
            // yields null.
            string groupName = Registry.GetValue(RegPath, testName, null)?.ToString();
            if (groupName == null)
            {
                // Only new users are drawn here, and the first configuration with the same
                // testName, IsOpen equal to 1 and the platform name in PublishPlatform is used.
                if (isNewUser)
                {
                    //判断服务端是否打开测试
                    if (ABGroupInstance?.ABGroups?.Count() > 0 && ABGroupInstance?.ABGroups?.FirstOrDefault(x => x.ABTestName == testName && x.IsOpen == 1 && x.PublishPlatform?.Length > 0 && x.PublishPlatform.Contains(Platform.ToString())) is ABGroupDetail group)
                    {
                        // With null or empty Weights there is no draw, and groupName stays null
                        // and falls back to the default.
                        if (group.Weights?.Count() > 0)
                        {
                            //拿到总权重
                            int allWeight = group.Weights.Aggregate(0, (all, next) =>
                            {
                                // Rounded as the running sum below is, so the ranges meet the total.
                                return all + (int)Math.Round(next.Weight * 100, 0);
                            });
                            //产生随机范围数
                            var random = new Random(Guid.NewGuid().GetHashCode()).Next(0, allWeight);
                            Console.WriteLine("随机数：" + random);
                            // Example: weights 0.3 and 0.7 become 30 and 70, so allWeight is 100;
                            // draws 0–29 pick the first group and 30–99 the second.
                            int current = 0;
                            foreach (var item in group.Weights)
                            {
                                //计算一个组是否在随机数范围区间内
                                current += (int)Math.Round(item.Weight * 100, 0);
                                // Because the comparison is strict, a group whose weight rounds to
                                // 0 is never picked, and if allWeight is 0 no group is picked.
                                if (current > random)
                                {
                                    groupName = item.ABGroupName;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Falls back to the zero-value member's name, for example Default for PriceTestGroup.
            groupName = groupName == null ? new TEnum().ToString() : groupName;
            // The name is written on every call, so a default stored before a test opens stays
            // fixed and later calls never draw.
            Registry.SetValue(RegPath, testName, groupName);
            // The parse ignores case; a stored name that matches no member returns the zero value
            // while the registry keeps that name.
            var isSuccess = Enum.TryParse(groupName, true, out TEnum abEnum);
            return isSuccess ? abEnum : new TEnum();
        }


        /// <summary>
        /// 获取当前AB测试组（针对老用户）
        /// </summary>
        public static TEnum OldUserGetRoleGroup<TEnum>(string testName, bool isNewUser) where TEnum : struct, Enum
        {
            if (!IsInitialize)
            {
                throw new Exception("请先调用Initialize初始化");
            }
            string groupName = Registry.GetValue(RegPath, testName, null)?.ToString();
            if (groupName == null)
            {
                // This is the same weighted draw as for new users, but only for existing users,
                // and PublishPlatform is not checked, so any platform qualifies.
                if (!isNewUser)
                {
                    //判断服务端是否打开测试
                    if (ABGroupInstance?.ABGroups?.Count() > 0 && ABGroupInstance?.ABGroups?.FirstOrDefault(x => x.ABTestName == testName && x.IsOpen == 1 ) is ABGroupDetail group)
                    {
                        if (group.Weights?.Count() > 0)
                        {
                            //拿到总权重
                            int allWeight = group.Weights.Aggregate(0, (all, next) =>
                            {
                                // Rounded as the running sum below is, so the ranges meet the total.
                                return all + (int)Math.Round(next.Weight * 100, 0);
                            });
                            //产生随机范围数
                            var random = new Random(Guid.NewGuid().GetHashCode()).Next(0, allWeight);
                            Console.WriteLine("随机数：" + random);
                            int current = 0;
                            foreach (var item in group.Weights)
                            {
                                //计算一个组是否在随机数范围区间内
                                current += (int)Math.Round(item.Weight * 100, 0);
                                if (current > random)
                                {
                                    groupName = item.ABGroupName;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            groupName = groupName == null ? new TEnum().ToString() : groupName;
            // Both methods use the same value, so whichever runs first for a test fixes the group
            // for the other.
            Registry.SetValue(RegPath, testName, groupName);
            var isSuccess = Enum.TryParse(groupName, true, out TEnum abEnum);
            return isSuccess ? abEnum : new TEnum();
        }
    }
}
