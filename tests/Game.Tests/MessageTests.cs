using System.IO;
using Msg;
using SilentOrbit.ProtocolBuffers;
using Xunit;

namespace Game.Tests
{
    public class MessageTests
    {
        [Fact]
        public void LoginNegativeResultRoundTrips()
        {
            Login login = new Login { Account = "a", Password = "p", Result = -3 };
            Login back = Login.Deserialize(Login.SerializeToBytes(login));
            Assert.Equal(-3, back.Result);
            Assert.Equal("a", back.Account);
        }
    }
}
