/*
 * Opens the BuyCoins scene as a logged-in user and checks that it lists the plans from the server.
 * A purchase fails unless the purchasing module approves it, and a user id the server no longer
 * knows shows the server's error.
 */
using AssemblyCSharp;
using UnityEngine.Purchasing;
using Xunit;
using static Tests.Play;

namespace Tests
{
    public class StoreTests
    {
        [Fact]
        public void BuyCoins_ListsThePlansAnUnpaidPurchaseFailsAndAServerErrorShows()
        {
            NewDevice();
            LogIn();
            var login = Config.GetLoginData();
            var screen = Open("BuyCoins");
            Assert.Contains("SubTitle: 100 Satoshi", screen);
            Assert.Contains("BuyText: Buy for $0.99", screen);
            Assert.Contains("SubTitle: 1200 Satoshi", screen);
            Assert.Contains("TextMessage: IAP Buy failed", Do("click BuyButton"));
            // The failed purchase leaves the server balance at 0, read directly with Post.
            Assert.Contains("\"satoshi\":0", Post("getMyTotalCoins", ("user_id", login.response.data.id.ToString())));

            login.response.data.id = 0; // a login that the server no longer knows
            // Saving the changed login means the next opening of BuyCoins sends the unknown id.
            Config.SaveLoginData(login);
            Assert.Contains("TextMessage: User not found", Open("BuyCoins"));
        }

        [Fact]
        public void BuyCoins_OnASecondVisitAnApprovedPurchaseSendsThePlansPointsAndShowsTheServersMessage()
        {
            NewDevice();
            LogIn();
            Open("BuyCoins");
            // The scene is opened twice so the purchase runs on a second visit.
            Open("BuyCoins");
            // Only the next purchase of satoshi_100 is approved, so this click succeeds and shows
            // the server's reply.
            StandardPurchasingModule.ApproveNextPurchase("satoshi_100");
            Assert.Contains("TextMessage: 100 satoshi added, your score is now 100", Do("click BuyButton"));
        }
    }
}
