using System;
using System.Linq;
using com.game.sybero;
using ExitGames.Client.Photon;
using Mapbox.Unity;
using Mapbox.Unity.Utilities;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>The avatars' parts as the map runs them, and the Mapbox buttons of the map.</summary>
    public class PartsTests
    {
        [Fact]
        public void Parts_OwnCharacterSyncsFollowsAndMoves_CoinsSpin_MapboxButtons()
        {
            NewDevice();
            LogIn();
            Do("gps 26.7864 75.8205");
            Open("DemoMapScene");
            Do("wait 3");
            var own = GameObject.FindGameObjectsWithTag("Character")[0];
            var at = GameObject.Find("Player").GetComponent<ObjectPosition>();

            // The owner's view writes its map position and id, its name, then its saved dresses.
            Assert.Equal(new object[] { at.lat_d, at.lon_d, PhotonNetwork.player.ID, "Ann Lee", 9, 0, 2, 0, 0, 2, 0 }, own.GetComponent<PhotonView>().LastWritten);
            Assert.Same(own, Singleton<GameManager>.Instance.player);

            // Up arrow held half a second: 6 units a second ahead. The character's camera stays
            // behind it at the offset it started with, turning with it; its name faces that camera.
            var cam = own.transform.Find("CharacterCamera");
            var name = own.transform.Find("PlayerName");
            var start = own.transform.position;
            for (int i = 0; i < 15; i++) Input.Feed(null, null, KeyCode.UpArrow);
            Do("wait 0.1");
            Assert.Equal(3f, Vector3.Distance(start, own.transform.position), 3);
            void Behind()
            {
                var expected = own.transform.position + Quaternion.Euler(0, own.transform.eulerAngles.y, 0) * new Vector3(0, 3, -6);
                Assert.True(Vector3.Distance(expected, cam.position) < 1e-3f, cam.position + " != " + expected);
                Assert.True(Vector3.Distance((own.transform.position - cam.position).normalized, cam.forward) < 1e-3f);
                Assert.True(Vector3.Distance((cam.position - name.position).normalized, name.forward) < 1e-3f);
            }
            Behind();
            Do("wait 3"); // the character turns back to face its map marker
            Assert.Equal(180f, own.transform.eulerAngles.y, 1);
            Behind();

            // Another player's copy takes the name and dresses it is sent, and is not ours.
            var bob = PhotonNetwork.AddRemotePlayer("Bob", new Hashtable { { "CharNO", 1 } });
            var other = PhotonNetwork.InstantiateAs(bob, "Character1", Vector3.zero, Quaternion.identity);
            Do("wait 0.1");
            other.GetComponent<PhotonView>().ReceiveUpdate(at.lat_d, at.lon_d, bob.ID, "Bob Ray", 2, 0, 0, 0, 0, 0, 0);
            Assert.Equal("Bob Ray", other.transform.Find("PlayerName").GetComponent<TextMesh>().text);
            Assert.True(other.transform.Find("hairGroup").Find("hairGroup2").gameObject.activeSelf);
            Assert.False(other.transform.Find("hairGroup").Find("hairGroup0").gameObject.activeSelf);
            Assert.Same(own, Singleton<GameManager>.Instance.player);

            // Coins spin 100 degrees a second.
            var coin = GameObject.FindGameObjectsWithTag("Coin")[0].transform;
            var (before, since) = (coin.rotation, Time.time);
            Do("wait 0.3");
            Assert.Equal(100 * (Time.time - since), (float)(2 * Math.Acos(Math.Abs(Quaternion.Dot(before, coin.rotation))) * 180 / Math.PI), 1);

            Do("click MapboxLink");
            Assert.Equal("https://www.mapbox.com/about/maps/", Application.OpenedURLs.Last());
            Do("click TelemetryStopSharing");
            Assert.False(MapboxAccess.Instance.LocationCollectionEnabled);
            Do("click TelemetryKeepSharing");
            Assert.True(MapboxAccess.Instance.LocationCollectionEnabled);
        }
    }
}
