/*
 * One static table shared by all registrars; adding the same method name twice makes
 * Dictionary.Add throw ArgumentException.
 */
using System;
using System.Collections.Generic;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.CommMsg;

namespace ZALVOTRA.BLL.Nng
{
    /// <summary>
    /// 请求处理表：方法名 -> 处理函数（处理函数自己回复）。
    /// </summary>
    public class RepCommands
    {
        public static Dictionary<MethodName, Action<NngCommMsg>> Commands { get; } = new Dictionary<MethodName, Action<NngCommMsg>>();
    }
}
