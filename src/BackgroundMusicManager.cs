using UnityEngine;

/// <summary>
/// Handles BackgroundMusic, it is kind of singleton class
/// </summary>
public class BackgroundMusicManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to reach Awake; later copies destroy themselves, so this one
	/// survives every scene load.
	/// </summary>
	private static BackgroundMusicManager instance = null;

	//Background music
	private AudioSource BackgroundMusic;

    public static BackgroundMusicManager Instance
    {
        get { return instance; }
    }

	void Awake()
	{
        //Assign AudioSource
		BackgroundMusic = GetComponent<AudioSource>();
        
        //If music controller object is already created and exists and its not this controller then destroy it
		if (instance != null && instance != this){
			Destroy(this.gameObject);
			// Return so a duplicate never replaces the kept instance or is marked to persist.
			return;
		}
		
        //Keep this instance as the singleton
		instance = this;
        
        //This controller is still needed in next scene to continue music smoothly 
		DontDestroyOnLoad(this.gameObject);
	}

    void Start()
    {
        iPhoneSpeaker.ForceToSpeaker();
    }

    public void PlayMusic()
	{
	}

	public void StopMusic()
	{
    }

}
