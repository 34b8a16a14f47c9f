/*
 * Points the Winlogon Shell value under HKEY_LOCAL_MACHINE at explorer.exe, starts Explorer, waits
 * half a second, then writes eshell.exe back so that later logons launch that program again.
 */
using PrinoTo.Utils;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Threading;

namespace PrinoTo.StartUpDeskTop
{
    class Program
    {
        static void Main(string[] args)
        {
            //修改注册表并启动UI
            string ExplorerName = "explorer.exe";
            string eShellName = "eshell.exe";
            //修改注册表,显示系统桌面
            string regeditValue = "Shell";
            //HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon
            string startUpKeyLocalMachine = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";

            // Writes through the 64-bit registry view so that even a 32-bit build changes the real
            // Winlogon key.
            Regedit32To64Helper.SetValueWithRegView(RegistryHive.LocalMachine, startUpKeyLocalMachine, regeditValue, ExplorerName, RegistryValueKind.String, RegistryView.Registry64);

            //启动桌面
            Process.Start(ExplorerName);
            // This fixed 500 ms pause is the only wait, and nothing checks Explorer's state before
            // the restore.
            Thread.Sleep(500);//等待桌面启动完成
            //恢复UI设置
            Regedit32To64Helper.SetValueWithRegView(RegistryHive.LocalMachine, startUpKeyLocalMachine, regeditValue, eShellName, RegistryValueKind.String, RegistryView.Registry64);
        }
    }
}
