/*
 * Covers the splash scene's two routes. With no position it waits and shows a location prompt, and
 * once a position arrives it opens registration. With the logged-in flag set it stays on the
 * splash for over five seconds, then opens the map.
 */
using Xunit;
using static Tests.Play;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_WaitsForLocationThenOpensRegister()
        {
            NewDevice();
            Start();
            var screen = Do("wait 4");
            Assert.Contains("[scenes: SplashScene]", screen);
            Assert.Contains("Please turn on location on your device", screen);

            // A position clears the prompt and registration opens within 1.5 seconds.
            screen = Do("gps 26.7864 75.8205", "wait 1.5");
            Assert.Contains("[scenes: RegisterScene]", screen);
            Assert.DoesNotContain("Please turn on location", screen);
        }

        [Fact]
        public void Start_LoggedIn_OpensTheMapAfterTheSecondWait()
        {
            NewDevice();
            Config.SetLoggedIn(true);
            Start();
            Do("gps 26.7864 75.8205");
            // Still on the splash after five seconds; the map follows two seconds later.
            Assert.Contains("[scenes: SplashScene]", Do("wait 5"));
            Assert.Contains("[scenes: DemoMapScene]", Do("wait 2"));
        }
    }
}
