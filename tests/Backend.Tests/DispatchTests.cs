using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using ZALVOTRA.BLL.Nng;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel;
using ZALVOTRA.NngComm.CommMsg;

namespace Backend.Tests
{
    /// <summary>
    /// The receive loop of the backend host (NngService): every request gets its own reply.
    /// </summary>
    public class DispatchTests
    {
        [Fact]
        public void HandlerThrowingOutsideItsTry_GetsAnErrorReply()
        {
            BackendHost.Start();
            // GetTimeZoneList reads its config before its own try: a broken file throws there.
            var path = Path.Combine(ConfigDefine.ConfigPath_Current_User_Custom, ConfigDefine.Config_Directory_System, "TimeZone" + ConfigDefine.ConfigFileSuffix);
            var saved = File.Exists(path) ? File.ReadAllText(path) : null;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, "{");

                var reply = BackendHost.Request(MethodName.GetTimeZoneList, new object());

                Assert.Equal(nameof(MethodName.GetTimeZoneList), reply.MethodNameStr);
                var model = reply.GetNngModel<NngTimeZoneList>();
                Assert.False(model.IsOK);
                Assert.False(string.IsNullOrEmpty(model.Msg));
            }
            finally
            {
                if (saved == null)
                    File.Delete(path);
                else
                    File.WriteAllText(path, saved);
            }
        }

        [Fact]
        public void AsyncHandler_ItsReplyIsNotLostToTheNextRequest()
        {
            BackendHost.Start();
            // An async void handler like SetEthernetAsync (whose awaits this machine never reaches:
            // the adapter is not changed here): done for the loop at its first await, it replies later.
            RepCommands.Commands[MethodName.CalMidpoint] = async msg =>
            {
                await Task.Delay(500);
                NngService.Entity.RepSend(msg.GetMethodName(), new NngReplyMsg { Msg = "after await" });
            };
            var first = Task.Run(() => BackendHost.Request(MethodName.CalMidpoint, new object()));
            Thread.Sleep(100);

            var second = BackendHost.Request(MethodName.GetBright, new object());

            Assert.Equal(nameof(MethodName.GetBright), second.MethodNameStr);
            Assert.Equal(nameof(MethodName.CalMidpoint), first.Result.MethodNameStr);
            Assert.Equal("after await", first.Result.GetNngModel<NngReplyMsg>().Msg);
        }
    }
}
