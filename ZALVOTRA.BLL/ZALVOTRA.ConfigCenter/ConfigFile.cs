/*
 * Turns settings objects into JSON files and back under one lock, so within this process a Read
 * and a Write never overlap. Read falls back from the user's Custom copy to the Default copy. When
 * neither yields an object, it writes a new default to the requested path.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Obdalio.Core;
using ZALVOTRA.Common;

namespace ZALVOTRA.ConfigCenter
{
    /// <summary>
    /// 配置文件读写：JSON，经 CommonMethod.ReadFile/WriteFile；文件不存在时写入并返回默认值
    /// （与 CommonMethod.ReadConfigModel 相同），单位按 Id 保存（UnitJsonConverter）。
    /// </summary>
    internal static class ConfigFile
    {
        private static readonly object LockObj = new object();
        /// <summary>
        /// Replace makes lists and objects in the JSON take the place of those a constructor fills
        /// in. Without it, a default list such as the factory instruction entries would gain the
        /// stored entries on top.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new UnitJsonConverter() },
        };

        public static string MfrPath(string name) => Path.Combine(ConfigDefine.ConfigPath_Current_Mfr, name + ConfigDefine.ConfigFileSuffix);

        /// <summary>
        /// 用户配置读自 User/Custom；还没有时取出厂的 User/Default。
        /// </summary>
        public static string UserPath(string name) => Path.Combine(ConfigDefine.ConfigPath_Current_User_Custom, name + ConfigDefine.ConfigFileSuffix);

        public static T Read<T>(string path) where T : class, new()
        {
            lock (LockObj)
            {
                string str = CommonMethod.ReadFile(path);
                if (string.IsNullOrEmpty(str))
                {
                    // Only a path that contains the Custom directory changes; for any other path
                    // the fallback is skipped.
                    var defaultPath = path.Replace(ConfigDefine.ConfigPath_Current_User_Custom, ConfigDefine.ConfigPath_Current_User_Default);
                    str = defaultPath != path && File.Exists(defaultPath) ? CommonMethod.ReadFile(defaultPath) : string.Empty;
                }
                T model = string.IsNullOrEmpty(str) ? null : JsonConvert.DeserializeObject<T>(str, Settings);
                if (model == null)
                {
                    model = new T();
                    // Reached when both copies are empty or the JSON is null. A model taken from
                    // the Default copy is returned but not written.
                    CommonMethod.WriteFile(path, JsonConvert.SerializeObject(model, Settings));
                }
                return model;
            }
        }

        public static void Write<T>(string path, T model)
        {
            lock (LockObj)
            {
                CommonMethod.WriteFile(path, JsonConvert.SerializeObject(model, Settings));
            }
        }
    }
}
