using PrinoTo.Core;
using PrinoTo.Utils;
using Xunit;

namespace Framework.Tests
{
    public class CoreHelperTests
    {
        [Fact]
        public void ValueRangeType_Contains_HonoursOpenAndClosedEnds()
        {
            var range = new ValueRangeType(0, 10, " cm", true, false);

            Assert.True(range.Contains(0m));
            Assert.False(range.Contains(10m));
            Assert.False(ValueRangeType.Empty.Contains(0m));
        }

        [Fact]
        public void EncryptHelper_SHA1Encrypt_GivesUpperCaseHex()
        {
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", EncryptHelper.SHA1Encrypt("abc"));
        }

        [Fact]
        public void CMDHelper_RunExternalExe_ReportsFailureAndErrorOutput()
        {
            bool ok = CMDHelper.RunExternalExe("/bin/sh", out string msg, "-c \"echo broken 1>&2; exit 3\"");

            Assert.False(ok);
            Assert.Equal("broken", msg.Trim());
            Assert.False(CMDHelper.RunExternalExe("/no/such/program", out _));
        }
    }
}
