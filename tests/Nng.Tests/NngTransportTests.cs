/*
 * Tests for the NNG wrappers over loopback TCP. They cover a request/reply round trip carrying a
 * JSON model, a publisher and subscriber filtered by topic, a reply whose payload does not parse,
 * a dial with nobody listening, and a round trip through each of three serializers. Every socket
 * test uses its own port, so tests running at the same time do not collide. Each one closes its
 * sockets in finally so the port is freed even when an assert fails.
 */
using System.Diagnostics;
using ZALVOTRA.Common;
using ZALVOTRA.NngComm.BusinessModel.SysData;
using ZALVOTRA.NngComm.CommMsg;
using ZALVOTRA.NngComm.Protocols;

namespace Nng.Tests
{
    public class NngTransportTests
    {
        [Fact]
        public void ReqRep_RoundTripsJsonModel()
        {
            const string uri = "tcp://127.0.0.1:17001";
            var rep = new Rep();
            var req = new Req();
            try
            {
                // NngFunction.Check turns a failing return code into an exception, as the dial
                // test at the end shows. The listener is opened before the dial so the dial has
                // something to reach.
                NngFunction.Check(rep.RepListen(uri));
                NngFunction.Check(req.ReqDial(uri));
                // ReqSend is called without a serialize type here, and the receiver finds it as
                // JSON.
                NngFunction.Check(req.ReqSend(MethodName.GetVolume, new NngVolume { SetVolume = 40 }));

                // An empty message that RepRecv replaces through ref.
                var request = new NngCommMsg(0, 0, string.Empty, new byte[0]);
                NngFunction.Check(rep.RepRecv(ref request));
                Assert.Equal(MethodName.GetVolume, request.GetMethodName());
                Assert.Equal(SerializeType.Json, request.GetSerializeType());
                var asked = request.GetNngModel<NngVolume>();
                // The reply uses the request's method name and adds one to the asked volume, so 40
                // comes back as 41.
                NngFunction.Check(rep.RepSend(request.GetMethodName(), new NngVolume { GetVolume = (int)asked.SetVolume + 1, Msg = "ok" }));

                var reply = new NngCommMsg(0, 0, string.Empty, new byte[0]);
                // The reply is read on the Req socket with its RepRecv method.
                NngFunction.Check(req.RepRecv(ref reply));
                var model = reply.GetNngModel<NngVolume>();
                Assert.Equal(MethodName.GetVolume, reply.GetMethodName());
                Assert.Equal(41, model.GetVolume);
                Assert.Equal("ok", model.Msg);
            }
            finally
            {
                req.Close();
                rep.Close();
            }
        }

        [Fact]
        public void PubSub_SubscriberGetsOnlyItsTopic()
        {
            const string uri = "tcp://127.0.0.1:17002";
            var pub = new Pub();
            var sub = new Sub();
            try
            {
                NngFunction.Check(pub.PubListen(uri));
                NngFunction.Check(sub.SubDial(uri));
                // Only the battery topic is subscribed, so the Wifi messages sent below have to be
                // filtered out.
                NngFunction.Check(sub.Subscribe(Topic.SystemPubBattery.ToString()));

                // SubRecv waits for a message, so it runs on a task while the loop below
                // publishes.
                var received = Task.Run(() =>
                {
                    var msg = new NngPubSubCommMsg(0, 0, string.Empty, new byte[0]);
                    var rc = sub.SubRecv(ref msg);
                    return (rc, msg);
                });
                // A subscriber misses what is sent before its connection is up, so publish
                // the other topic and then ours until one arrives.
                var watch = Stopwatch.StartNew();
                // Keeps publishing both topics every 50 ms for up to 5 s, or until the subscriber
                // has something.
                while (!received.IsCompleted && watch.ElapsedMilliseconds < 5000)
                {
                    pub.PubSend(Topic.SystemPubWifi, new NngStringModel { StringValue = "other" });
                    pub.PubSend(Topic.SystemPubBattery, new NngStringModel { StringValue = "mine" });
                    Thread.Sleep(50);
                }
                Assert.True(received.IsCompleted, "nothing received");
                var (rc, got) = received.Result;
                // A return code of 0 is success, and the message taken must be the battery one,
                // not Wifi.
                Assert.Equal(0, rc);
                Assert.Equal(Topic.SystemPubBattery, got.GetTopic());
                Assert.Equal("mine", got.GetNngModel<NngStringModel>().StringValue);
            }
            finally
            {
                sub.Close();
                pub.Close();
            }
        }

        [Fact]
        public void Reply_ThatDoesNotParse_IsNotOK()
        {
            // The payload stops after "GetVolume":, so the JSON cannot parse. GetNngModel returns
            // a model with IsOK false and a message instead of throwing.
            var reply = new NngCommMsg(0, (byte)SerializeType.Json, MethodName.GetVolume.ToString(), System.Text.Encoding.UTF8.GetBytes("{\"GetVolume\":"));
            var model = reply.GetNngModel<NngVolume>();
            Assert.False(model.IsOK);
            Assert.NotEmpty(model.Msg);
        }

        [Fact]
        public void ReqDial_WithoutListener_Throws()
        {
            var req = new Req();
            try
            {
                // Nothing listens on port 17003, so the dial's code makes Check throw.
                Assert.ThrowsAny<Exception>(() => NngFunction.Check(req.ReqDial("tcp://127.0.0.1:17003")));
            }
            finally
            {
                req.Close();
            }
        }

        [Theory]
        [InlineData(SerializeType.Json)]
        [InlineData(SerializeType.Protobuf)]
        [InlineData(SerializeType.MessagePack)]
        public void SerializeByType_RoundTrips(SerializeType type)
        {
            // A non-ASCII message checks that strings survive each serializer unchanged.
            var bytes = CommonMethod.SerializeByType(type, new NngReplyMsg { IsOK = false, Msg = "校准" });
            var back = CommonMethod.DeserializeByType<NngReplyMsg>(type, bytes);
            Assert.False(back.IsOK);
            Assert.Equal("校准", back.Msg);
        }
    }
}
