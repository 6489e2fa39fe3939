/*
 * Manages a two-tab bar. A click on either button swaps the active and inactive sprites and
 * notifies the registered TabCallbacks, while SelectedTab tracks the current tab so repeat
 * selections are ignored.
 */
using System.Timers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TabManager : MonoBehaviour
{
    public Sprite ActiveSprite;
    public Sprite DeActiveSprite;
    public Button ScoreButton;
    public Button MysteryBoxButton;
    TabCallbacks tabCallbacks;

    public enum Tabs
    {
        SCORE,
        MYSTERY
    }

    /// <summary>
    /// SelectedTab starts at SCORE, the first enum value. The first ActiveScoreTab call therefore
    /// returns early, leaving sprites and panels as the scene set them.
    /// </summary>
    Tabs SelectedTab;

    public void SetTabCallbacks(TabCallbacks tabCallbacks)
    {
        this.tabCallbacks = tabCallbacks;
    }

    // Use this for initialization
    void Start()
    {
        ScoreButton.onClick.AddListener(
            () =>
            {
                ActiveScoreTab();
            });
        MysteryBoxButton.onClick.AddListener(
            () =>
            {
                ActiveMystery();
            });
    }

    public void ActiveScoreTab()
    {
        // Selecting the tab that is already active does nothing, so ScoreActive is not run again.
        if (SelectedTab == Tabs.SCORE)
        {
            return;
        }
        ScoreButton.GetComponent<Image>().sprite = ActiveSprite;
        MysteryBoxButton.GetComponent<Image>().sprite = DeActiveSprite;
        // The callback target is optional; without one only the sprites change.
        if (tabCallbacks != null)
        {
            tabCallbacks.ScoreActive();
        }
        // The new tab is recorded after the callback runs.
        SelectedTab = Tabs.SCORE;
    }

    public void ActiveMystery()
    {
        // Re-selecting the mystery tab is ignored, so it does not refetch the box list.
        if (SelectedTab == Tabs.MYSTERY)
        {
            return;
        }
        ScoreButton.GetComponent<Image>().sprite = DeActiveSprite;
        MysteryBoxButton.GetComponent<Image>().sprite = ActiveSprite;
        if (tabCallbacks != null)
        {
            tabCallbacks.MySteryActive();
        }
        SelectedTab = Tabs.MYSTERY;
    }

    /// <summary>
    /// Implemented by the screen that owns the panels; each method runs once per actual tab change.
    /// </summary>
    public interface TabCallbacks
    {
        void ScoreActive();
        void MySteryActive();
    }
}
