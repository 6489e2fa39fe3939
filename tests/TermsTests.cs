/*
 * Checks that the terms scene shows the server's text and that accept needs the tick box. The box
 * toggles on each click, accept with it ticked logs in and opens character selection, and reject
 * opens login without logging in.
 */
using Xunit;
using static Tests.Play;

namespace Tests
{
    public class TermsTests
    {
        [Fact]
        public void Terms_ShowsTheServersTextAndNeedsTheTickToAccept()
        {
            NewDevice();
            var screen = Open("TermsOfUseScene");
            Assert.Contains("TextTermsOfUse: By playing you agree to play fairly", screen);
            // Without a tick, accept shows a message and leaves the user logged out.
            Assert.Contains("TextMessage: Please accept terms and conditions", Do("click AcceptButton"));
            Assert.False(Config.GetLoggedIn());

            Do("click CheckBox");
            // The second click unticks the box, so accept stays on the terms scene.
            Do("click CheckBox");
            Assert.Contains("[scenes: TermsOfUseScene]", Do("click AcceptButton"));

            Do("click CheckBox");
            // With one tick left, accept logs in and opens character selection.
            Assert.Contains("[scenes: CharacterSelection]", Do("click AcceptButton"));
            Assert.True(Config.GetLoggedIn());
        }

        [Fact]
        public void Terms_RejectOpensLoginWithoutLoggingIn()
        {
            NewDevice();
            Open("TermsOfUseScene");
            Assert.Contains("[scenes: LoginScene]", Do("click RejectButton"));
            // Reject opens login but leaves the logged-in flag false.
            Assert.False(Config.GetLoggedIn());
        }
    }
}
