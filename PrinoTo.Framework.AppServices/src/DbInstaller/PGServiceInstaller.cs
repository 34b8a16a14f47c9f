/*
 * Makes sure a PostgreSQL Windows service named PGServiceName is installed and running before the
 * application continues. Initialize first installs the VC++ 2013 runtime if it is missing, then
 * reads the service list. A running service returns at once, a stopped one is started, and a
 * missing one is registered with the executable at PgCtlExePath, unzipping the server files when
 * needed. Every command goes through CMDHelper, and a failed start is retried once after
 * FixStartingPostgreSQLServerFail runs. errorStr carries the last command's error text back to the
 * caller, while progress text goes to the splash screen.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.ServiceProcess;

using Selbera.Log;
using PrinoTo.Configuration;
using System.IO;
using PrinoTo.Util;
using PrinoTo.Utils;

namespace PrinoTo.Framework.AppServices.DbInstaller
{
    /// <summary>
    /// PGService服务安装器
    /// </summary>
    public class PGServiceInstaller
    {
        /// <summary>
        /// The same name finds the service in the list, case-insensitively, and is passed to the
        /// register, net start and net stop commands.
        /// </summary>
        public static string PGServiceName = "PrinoToPostgreSQL";

        /// <summary>
        /// 初始化服务
        /// </summary>
        public static bool Initialize(out string errorStr)
        {
            LogHelper.Debug("Enter PGService Init func");

            if (!VC2013Installer.IsInstalled2013())
            {
                StartupScreenService.SendShowMessage("正在安装 VC++ 2013...");
                LogHelper.Info("Installing vc++2013...");
                if (!VC2013Installer.Install2013(out errorStr))
                {
                    LogHelper.Info("Install vc++2013 failed.");
                    return false;
                }
            }

            // This assigns the out parameter on the path where the runtime was already present. It
            // also clears any text the runtime install left behind.
            errorStr = "";

            var isInstalledPgService = IsExistedPgService(out bool isRunning);
            LogHelper.Debug($"PGService: Installed={isInstalledPgService} IsRunning={isRunning}");
            if (isInstalledPgService)
            {
                if (isRunning)
                {
                    return true;
                }
                else
                {
                    return StartPostgreSQLServer(out errorStr);
                }
            }
            else //安装服务
            {
                //如果PgServer已经有解压好的,直接注册服务,跳过下面到直接再次解压PgServer.zip的步骤
                bool bIsInstalledPgServerComplete = Directory.Exists(PathConfig.Instance.PgServerBasePath);
                // This records a successful register, so the fallback after the unzip does not
                // register the service a second time.
                bool bIsRegistered = false;
                // An unpacked server folder is tried first without unzipping again. If registering
                // or starting it fails, the code falls through and unzips over the folder, then
                // tries again.
                if (bIsInstalledPgServerComplete)
                {
                    StartupScreenService.SendShowMessage("正在安装数据库服务...");
                    LogHelper.Debug($"正在安装数据库服务...");
                    if (InstallService(out errorStr))
                    {
                        bIsRegistered = true;
                        LogHelper.Debug($"正在启动数据库服务...");
                        StartupScreenService.SendShowMessage("正在启动数据库服务...");
                        if (StartPostgreSQLServer(out errorStr))
                        {
                            return true;
                        }
                    }
                }

                StartupScreenService.SendShowMessage("正在解压数据库系统文件...");
                // The unzip runs either when the folder is missing or when the first attempt
                // failed. In the second case it extracts over the existing folder.
                ZipHelper.UnZip(PathConfig.Instance.PgInstallerZip, PathConfig.Instance.PgServerBasePath);
                LogHelper.Debug("PGService unzip finish");

                // Folder permissions are set after the unzip and before the register, so the
                // service can use the extracted files.
                FileSysHelper.AddSecurityControll2Folder(PathConfig.Instance.PgServerBasePath);

                LogHelper.Debug("Installing PGService...");
                StartupScreenService.SendShowMessage("正在安装数据库服务...");
                // Worked case: the folder exists, register succeeds and start fails. The code then
                // unzips, skips register because bIsRegistered is true, and tries the start again.
                if (!bIsRegistered && !InstallService(out errorStr))
                {
                    return false;
                }

                LogHelper.Debug("Starting PGService...");
                StartupScreenService.SendShowMessage("正在启动数据库服务...");
                if (!StartPostgreSQLServer(out errorStr))
                {
                    return false;
                }
                // The empty message clears the splash text only on this path; the other success
                // paths return without clearing it.
                StartupScreenService.SendShowMessage("");
                return true;
            }
        }

        /// <summary>
        /// 判断PGService是否已经安装
        /// </summary>
        private static bool IsExistedPgService(out bool isRunning)
        {
            ServiceController[] serverevices = ServiceController.GetServices();
            isRunning = false;
            bool isInstalled = false;
            // The loop breaks only on a running match. A stopped match keeps the scan going, which
            // ends with isInstalled true and isRunning false.
            for (int i = 0; i < serverevices.Length; i++)
            {
                // Both names are upper-cased before comparing, so a service registered with
                // different casing still counts as installed.
                if (serverevices[i].ServiceName.ToUpper().Equals(PGServiceName.ToUpper()))
                {
                    isInstalled = true;
                    if (serverevices[i].Status == ServiceControllerStatus.Running)
                    {
                        isRunning = true;
                        break;
                    }
                }
            }
            return isInstalled;
        }

        /// <summary>
        /// 安装PGService
        /// </summary>
        private static bool InstallService(out string errorStr)
        {
            // The paths are quoted so spaces in them survive; the service name is not quoted.
            string cmd = "\"" + PathConfig.Instance.PgCtlExePath + "\" register -D \"" + PathConfig.Instance.PgDataPath + "\" -N " + PGServiceName;
            // ExecuteCmd's result and error text are passed straight through. Initialize treats
            // false as a failed install.
            return CMDHelper.ExecuteCmd(cmd, out errorStr);
        }

        /// <summary>
        /// 启动postgreSql数据
        /// </summary>
        /// <returns></returns>
        private static bool StartPostgreSQLServer(out string errorStr)
        {
            string cmd = "net start " + PGServiceName;
            bool bSuccess = false;

            try
            {
                // A false result and a thrown exception both lead to one cleanup followed by one
                // more start. An exception thrown by that second start inside the catch reaches
                // the caller.
                bSuccess = CMDHelper.ExecuteCmd(cmd, out errorStr);
                if (!bSuccess)
                {
                    FixStartingPostgreSQLServerFail();
                    bSuccess = CMDHelper.ExecuteCmd(cmd, out errorStr);
                }
            }
            catch (Exception e)
            {
                LogHelper.Exception(e);
                FixStartingPostgreSQLServerFail();
                bSuccess = CMDHelper.ExecuteCmd(cmd, out errorStr);
            }

            // This reports only the outcome of the last start attempt, and errorStr holds that
            // attempt's text.
            return bSuccess;
        }

        /// <summary>
        /// 停止PGService
        /// </summary>
        /// <returns></returns>
        private static bool StopPostgreSQLServiece(out string errorStr)
        {
            string cmd = "net stop " + PGServiceName;
            return CMDHelper.ExecuteCmd(cmd, out errorStr);
        }

        private static void FixStartingPostgreSQLServerFail()
        {
            try
            {
                // This deletes the files at PgMasterPidPath and PgMasterOptsPath. Any exception is
                // logged rather than thrown, so the retry start still runs.
                FileSysHelper.DeleteFile(PathConfig.Instance.PgMasterPidPath);
                FileSysHelper.DeleteFile(PathConfig.Instance.PgMasterOptsPath);
            }
            catch (Exception e)
            {
                LogHelper.Exception(e);
            }
        }
    }
}
