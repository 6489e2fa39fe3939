/*
 * Runs the settings screen: two toggle buttons for sound effects and background music, each
 * showing OnSprite or OffSprite for its state, plus a way back. Start reads both values from
 * Config, caches them and sets the sprites before wiring the click handlers, so the buttons show
 * the stored state from the first frame. Each click flips the cached flag, swaps the sprite and
 * writes the flag back to Config, and the music toggle also starts or stops BackgroundMusicManager
 * at once. The back button and the Escape key both unload this scene, which works only while
 * another scene stays loaded, so the screen must be opened additively.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AssemblyCSharp;

public class SettingsController : MonoBehaviour
{
    public Sprite OffSprite;
    public Sprite OnSprite;
    public Button SoundButton;
    /// <summary>
    /// Cached copy of the stored setting, kept in step with Config by each click.
    /// </summary>
    bool Sound;
    public Button BackgroundMusicButton;
    bool BackgroundMusic;

    public Button BackButton;


    void Start()
    {
        bool soundSetting = Config.GetSoundEffectSetting();
        bool backgroundSetting = Config.GetBackGroundMusicSetting();
        Sound = soundSetting;
        BackgroundMusic = backgroundSetting;

        if (soundSetting)
        {
            SoundButton.image.sprite = OnSprite;
        }
        else
        {
            SoundButton.image.sprite = OffSprite;
        }

        if (backgroundSetting)
        {
            BackgroundMusicButton.image.sprite = OnSprite;
        }
        else
        {
            BackgroundMusicButton.image.sprite = OffSprite;
        }

        SoundButton.onClick.AddListener(SoundButtonClick);
        BackgroundMusicButton.onClick.AddListener(BackgroundMusicButtonClick);

        BackButton.onClick.AddListener(() =>
        {
            SceneManager.UnloadSceneAsync(AssemblyCSharp.Scenes.SETTING);
        });
    }

    void SoundButtonClick()
    {
        if (Sound)
        {
            Sound = false;
            SoundButton.image.sprite = OffSprite;
        }
        else
        {
            Sound = true;
            SoundButton.image.sprite = OnSprite;
        }

        Config.SetSoundEffectSetting(Sound);
    }

    void BackgroundMusicButtonClick()
    {
        if (BackgroundMusic)
        {
            BackgroundMusic = false;
            BackgroundMusicButton.image.sprite = OffSprite;
        }
        else
        {
            BackgroundMusic = true;
            BackgroundMusicButton.image.sprite = OnSprite;
        }

        if (BackgroundMusic)
        {
            BackgroundMusicManager.Instance.PlayMusic();
        }
        else
        {
            BackgroundMusicManager.Instance.StopMusic();
        }

        Config.SetBackgroundMusicSetting(BackgroundMusic);

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.UnloadSceneAsync(AssemblyCSharp.Scenes.SETTING);
        }
    }
}
