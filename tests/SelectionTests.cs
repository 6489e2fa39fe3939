/*
 * Opens the character selection scene with CharNo reset and reads its state from scene objects.
 * RowX is the row's x position, Shown encodes which items of a dress group are active, and
 * FirstItem names the sprite of an item button. Next and previous slide the row 10 units per
 * avatar over about 2 seconds, switching both buttons off until it stops, and the index stays
 * within 0 to 4. The wheel rebuilds the item buttons for the next of seven categories after about
 * 0.4 seconds. Done stores the dress and avatar in PlayerPrefs and opens the map, and a later
 * visit restores both.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    public class SelectionTests
    {
        static string OpenSelection()
        {
            NewDevice();
            // CharNo is static, so without the reset the scene would open at the avatar a previous
            // test left.
            UiManagerCharacterSelection.CharNo = 0;
            return Open("CharacterSelection");
        }

        /// <summary>
        /// The row moves -10 per avatar: CharNo 1 gives -10 and CharNo 4 gives -40.
        /// </summary>
        static float RowX => GameObject.Find("CharacterParent").transform.position.x;

        /// <summary>Which items of an avatar's dress group are shown.</summary>
        static string Shown(string avatar, string group)
        {
            var g = GameObject.Find(avatar).transform.Find(group);
            // Three children with only the third active give "001".
            return string.Concat(Enumerable.Range(0, g.childCount).Select(i => g.GetChild(i).gameObject.activeSelf ? "1" : "0"));
        }

        /// <summary>
        /// Tests compare this with a category's item 0, such as hair0.
        /// </summary>
        static string FirstItem() => Object.FindObjectOfType<PrefebScript>().ObjImage.sprite.name;

        [Fact]
        public void NextAndPrevious_SlideTheRowWithTheButtonsOffMeanwhile()
        {
            OpenSelection();
            // Right after the click both buttons report off while the row slides.
            var screen = Do("click btnNext");
            Assert.Contains("(btnNext) off", screen);
            Assert.Contains("(btnPRV) off", screen);
            screen = Do("wait 2");
            Assert.DoesNotContain(" off", screen);
            Assert.Equal(1, UiManagerCharacterSelection.CharNo);
            Assert.Equal(-10, RowX, 2);

            Do("click btnPRV", "wait 2");
            Assert.Equal(0, UiManagerCharacterSelection.CharNo);
            Assert.Equal(0, RowX, 2);
        }

        [Fact]
        public void NextAndPrevious_StopAtTheEnds()
        {
            OpenSelection();
            // At avatar 0 previous does nothing: no button goes off and the index stays 0.
            Assert.DoesNotContain(" off", Do("click btnPRV"));
            Assert.Equal(0, UiManagerCharacterSelection.CharNo);
            // Four steps reach avatar 4, so the click on the next line is ignored.
            for (int i = 0; i < 4; i++) Do("click btnNext", "wait 2");
            Assert.DoesNotContain(" off", Do("click btnNext"));
            Assert.Equal(4, UiManagerCharacterSelection.CharNo);
            Assert.Equal(-40, RowX, 2);
        }

        [Fact]
        public void Wheel_StepsThroughTheSevenCategoriesAndWraps()
        {
            // The scene opens on the hair category, showing hair0 exactly once.
            Assert.Single(Regex.Matches(OpenSelection(), "hair0"));
            Assert.Equal("hair0", FirstItem());
            foreach (var kind in new[] { "upper", "lower", "glasses", "shoes", "eyes", "face", "hair" })
            {
                // The old buttons are gone straight after the click and return for the next
                // category after the wait, ending back at hair.
                Assert.DoesNotContain("(ItemButton(Clone))", Do("click btnWheel"));
                Assert.Contains("(ItemButton(Clone))", Do("wait 0.4"));
                Assert.Equal(kind + "0", FirstItem());
            }
        }

        [Fact]
        public void Item_DressesTheCurrentAvatarOnly()
        {
            OpenSelection();
            // Only avatar 0 starts with a lower-body item shown.
            Assert.Equal("001", Shown("CharacterCustume", "downBodyGroup"));
            Assert.Equal("000", Shown("CharacterCustume1", "downBodyGroup"));
            // Two wheel steps move hair to upper to lower, then clicking an item changes only
            // avatar 0's group.
            Do("click btnWheel", "wait 0.4", "click btnWheel", "wait 0.4", "click ItemButton(Clone)");
            Assert.Equal("100", Shown("CharacterCustume", "downBodyGroup"));
            Assert.Equal("000", Shown("CharacterCustume1", "downBodyGroup"));
        }

        [Fact]
        public void Done_SavesTheDressAndAvatarOpensTheMapAndTheSelectionShowsThemAgain()
        {
            OpenSelection();
            // Moves to avatar 1, turns to the upper category and picks an item.
            Do("click btnNext", "wait 2", "click btnWheel", "wait 0.4", "click ItemButton(Clone)");
            Assert.Equal("100", Shown("CharacterCustume1", "upbodyGroup"));
            // The choice is written at once, before Done is clicked.
            Assert.Equal(2, PlayerPrefs.GetInt("upperNum2"));

            // Done first keeps the selection scene; the map opens only after the wait.
            Assert.Contains("[scenes: CharacterSelection]", Do("click btnDone"));
            Assert.Contains("[scenes: DemoMapScene]", Do("wait 3"));
            Assert.Equal(0, PlayerPrefs.GetInt("upperNum2"));
            Assert.Equal(1, PlayerPrefs.GetInt("CharNO"));

            // Reopening restores avatar 1's row position and upper-body item.
            Open("CharacterSelection");
            Assert.Equal(-10, RowX, 2);
            Assert.Equal("100", Shown("CharacterCustume1", "upbodyGroup"));
        }
    }
}
