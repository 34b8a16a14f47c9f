/*
 * Reads, writes, deletes and checks registry values under a subkey of a caller-supplied base key,
 * and in a second class writes or reads values in a chosen registry view starting from a hive
 * enum. The first class opens the subkey by path on each call, and its writers confirm the result
 * by checking value names afterwards through the shared IsRegeditKeyExist. Regedit32To64Helper
 * maps a hive to its predefined handle, wraps that in a key bound to the requested view and opens
 * the subkey from there.
 */
using System;
using Microsoft.Win32;

namespace PrinoTo.Utils
{
    /// <summary>
    /// 注册表操作类
    /// </summary>
    public class RegeditHelper
    {
        /// <summary>
        /// 查看注册表一个节点是否存在
        /// </summary>
        /// <param name="baseDir">注册表基节点</param>
        /// <param name="chlidItemDir">地址</param>
        /// <returns>是否存在</returns>
        public static bool IsRegeditItemExist(RegistryKey baseDir, string chlidItemDir)
        {
            bool result;
            RegistryKey rkSub = baseDir;
            // OpenSubKey returns null when the path is missing, so the result is false only for an
            // absent subkey.
            result = rkSub.OpenSubKey(chlidItemDir) == null ? false : true;
            // rkSub refers to baseDir, so this closes the caller's base key, which cannot be used
            // afterwards.
            rkSub.Close();
            return result;
        }


        /// <summary>
        /// 添加一个注册表字段
        /// </summary>
        /// <param name="baseDir">注册表基节点</param>
        /// <param name="url">子节点地址</param>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns></returns>
        public static bool AddRegeditKey(RegistryKey baseDir, string url, string key, object value)
        {
            RegistryKey RegBoot = baseDir;
            // Opens the subkey writable; if the path does not exist, OpenSubKey returns null and
            // the next call throws NullReferenceException.
            using (RegBoot = RegBoot.OpenSubKey(url, true))
            {
                RegBoot.SetValue(key, value);
                // The result is true once a value named key is listed on the subkey; its data is
                // not compared.
                return IsRegeditKeyExist(RegBoot, key);
            }
        }


        /// <summary>
        /// 删除注册表某项key
        /// </summary>
        /// <param name="baseDir">注册表基节点</param>
        /// <param name="url">子节点地址</param>
        /// <param name="key">键</param>
        /// <returns></returns>
        public static bool DeleteRegeditKey(RegistryKey baseDir, string url, string key)
        {
           
            string[] names;
            RegistryKey RegBoot = baseDir;
            RegistryKey regSubBoot;
            using ( regSubBoot = RegBoot = RegBoot.OpenSubKey(url, true))
            {
                names = regSubBoot.GetValueNames();
                foreach (string name in names)
                {
                    // Deletes only on an exact name match, so an absent key is skipped instead of
                    // reaching DeleteValue, and the return value is true in both cases.
                    if (name == key) regSubBoot.DeleteValue(key);
                }
                return !IsRegeditKeyExist(RegBoot, key);
            }
        
        }


        /// <summary>
        /// 修改注册表某项key
        /// </summary>
        /// <param name="baseDir">注册表基节点</param>
        /// <param name="url">子节点地址</param>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns></returns>
        public static bool ChangeRegeditKey(RegistryKey baseDir, string url, string key, object value)
        {
            RegistryKey RegBoot = baseDir;
            using (RegBoot = RegBoot.OpenSubKey(url, true))
            {
                // Only an existing value is changed; a missing name returns false with nothing
                // written.
                if (IsRegeditKeyExist(RegBoot, key))
                {
                    RegBoot.SetValue(key, value);
                    // Reopens the subkey from baseDir through ReadRegeditKey and compares with
                    // object.Equals, so the data read back must match value in both type and
                    // content: writing the string "on" and reading back "on" gives true.
                    return Equals(ReadRegeditKey(baseDir, url, key), value);
                }
                else return false;
            }
        }

        /// <summary>
        /// 读取某注册表字段值
        /// </summary>
        /// <param name="baseDir">注册表基节点</param>
        /// <param name="url">子节点地址</param>
        /// <param name="key">键</param>
        /// <returns></returns>
        public static object ReadRegeditKey(RegistryKey baseDir, string url, string key)
        {
            RegistryKey RegBoot = baseDir;
            RegistryKey regSubBoot;
            using (regSubBoot = RegBoot = RegBoot.OpenSubKey(url, true))
            {
                // GetValue returns null for an absent name, while a missing subkey throws
                // NullReferenceException at this call.
                return regSubBoot.GetValue(key);
            }
        }

        /// <summary>   
        /// 判断某注册表字段值是否存在
        /// </summary>
        /// <param name="RegBoot"></param>
        /// <param name="RegKeyName"></param>
        /// <returns>布尔值</returns>
        private static bool IsRegeditKeyExist(RegistryKey RegBoot, string RegKeyName)
        {
            string[] names = RegBoot.GetValueNames();
            foreach (string name in names)
            {
                // Names are compared with ==, an ordinal case-sensitive match.
                if (name == RegKeyName) return true;
            }
            return false;
        }
    }


    public class Regedit32To64Helper
{
    /// <summary>
    /// Gets the registry hive handle.
    /// </summary>
    /// <param name="hive">The hive.</param>
    /// <returns></returns>
    private static IntPtr GetHiveHandle(RegistryHive hive)
    {
        IntPtr hiveHandle = IntPtr.Zero;
        // Each local holds the predefined Win32 handle value for the hive in its name; unchecked
        // lets values above Int32.MaxValue be cast to Int32, and the resulting negative numbers
        // are sign-extended in a 64-bit IntPtr.
        var classesRootHandle = new IntPtr(unchecked((Int32)0x80000000));
        var currentUserHandle = new IntPtr(unchecked((Int32)0x80000001));
        var localMachineHandle = new IntPtr(unchecked((Int32)0x80000002));
        var usersHandle = new IntPtr(unchecked((Int32)0x80000003));
        var performanceDataHandle = new IntPtr(unchecked((Int32)0x80000004));
        var currentConfigHandle = new IntPtr(unchecked((Int32)0x80000005));
        var dynDataHandle = new IntPtr(unchecked((Int32)0x80000006));

        switch (hive)
        {
            case RegistryHive.ClassesRoot:
            hiveHandle = classesRootHandle;
            break;

            case RegistryHive.CurrentUser:
            hiveHandle = currentUserHandle;
            break;

            case RegistryHive.LocalMachine:
            hiveHandle = localMachineHandle;
            break;

            case RegistryHive.Users:
            hiveHandle = usersHandle;
            break;

            case RegistryHive.PerformanceData:
            hiveHandle = performanceDataHandle;
            break;

            case RegistryHive.CurrentConfig:
            hiveHandle = currentConfigHandle;
            break;

            // This case matches the raw enum value cast from the same number used for
            // dynDataHandle.
            case (RegistryHive)unchecked((int)0x80000006):
            hiveHandle = dynDataHandle;
            break;

            // No default case...  all hives covered above.
            // If it fails, it fails
        }

        // A hive that matches no case leaves IntPtr.Zero, which the callers pass on unchanged.
        return hiveHandle;
    }

    public static object GetValueWithRegView(RegistryHive hive, string keyName, string valueName, RegistryView view)
    {
        // The handle is wrapped with ownsHandle true, and FromHandle binds it to view so that
        // paths resolve in that view, for example Registry64 from a 32-bit process.
        var hiveHandle = new Microsoft.Win32.SafeHandles.SafeRegistryHandle(GetHiveHandle(hive), true);

        var hiveKey = RegistryKey.FromHandle(hiveHandle, view);
        var key = hiveKey.OpenSubKey(keyName);
        // The opened subkey's handle is wrapped again in the same view; a missing keyName leaves
        // key null and throws here.
        var keyHandle = RegistryKey.FromHandle(key.Handle, view);

        return keyHandle.GetValue(valueName);
    }

    public static void SetValueWithRegView(RegistryHive hive, string keyName, string valueName, object value, RegistryValueKind kind, RegistryView view)
    {
        var hiveHandle = new Microsoft.Win32.SafeHandles.SafeRegistryHandle(GetHiveHandle(hive), true);
        var hiveKey = RegistryKey.FromHandle(hiveHandle, view);
        // Opened writable so the SetValue below is allowed; kind fixes the stored type instead of
        // inferring it from value.
        var key = hiveKey.OpenSubKey(keyName, true);
        var keyHandle = RegistryKey.FromHandle(key.Handle, view);

        keyHandle.SetValue(valueName, value, kind);
    }
}
}
