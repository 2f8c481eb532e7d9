using System.Collections.Generic;
using LanleVan.Framework.Messenger;
using Xunit;

namespace Game.Tests.Framework
{
    public class MessengerTests
    {
        [Fact]
        public void DeliversTypedMessagesUntilIgnored()
        {
            List<string> received = new List<string>();
            System.Action<string, bool> onGameOver = (reason, good) => received.Add(reason + ":" + good);

            Messenger.Accept<string, bool>("TestGameOver", onGameOver);
            Messenger.Send<string, bool>("TestGameOver", "fuel", false);
            Messenger.Ignore<string, bool>("TestGameOver", onGameOver);
            Messenger.Send<string, bool>("TestGameOver", "food", false);

            Assert.Equal(new[] { "fuel:False" }, received);
        }

        [Fact]
        public void AcceptingAnotherArgumentTypeUnderOneNameFails()
        {
            Messenger.Accept<int>("TestScore", score => { });
            Assert.Throws<System.Exception>(() => Messenger.Accept<string>("TestScore", text => { }));
            Messenger.Ignore("TestScore");
        }
    }
}
