/*
 * Switches a UI button's image between three sprites according to its audio-message state and
 * remembers that state so callers can read it back; it starts in the send-my-message state.
 */
using UnityEngine;
using UnityEngine.UI;


// 오디오 메시지 보내기 버튼 모드
public enum ChatAudioButtonMode{SEND_MY_AUDIO_MESSAGE, SENDING_MY_AUDIO_MESSAGE, SENDING_OTHER_AUDIO_MESSAGE};

public class ChatAudioButton : MonoBehaviour {

    ChatAudioButtonMode buttonMode;
    public Sprite SendMyAudioMessageSprite;
    public Sprite SendingMyAudioMessageSprite;
    public Sprite SendingOtherAudioMessageSprite;

	// Use this for initialization
	void Start () {
        SetButtonMode(ChatAudioButtonMode.SEND_MY_AUDIO_MESSAGE);
	}

    /// <summary>
    /// The mode is stored before the sprite is swapped, so getButtonMode returns the requested mode
    /// even if the matching sprite field was left empty; each call looks up the Image component
    /// again.
    /// </summary>
    public void SetButtonMode(ChatAudioButtonMode buttonMode)
    {
        this.buttonMode = buttonMode;

        switch(buttonMode)
        {
            case ChatAudioButtonMode.SEND_MY_AUDIO_MESSAGE:
                GetComponent<Image>().sprite = SendMyAudioMessageSprite;
                break;
            case ChatAudioButtonMode.SENDING_MY_AUDIO_MESSAGE:
                GetComponent<Image>().sprite = SendingMyAudioMessageSprite;
                break;
            case ChatAudioButtonMode.SENDING_OTHER_AUDIO_MESSAGE:
                GetComponent<Image>().sprite = SendingOtherAudioMessageSprite;
                break;
        }
    }

    public ChatAudioButtonMode getButtonMode()
    {
        return buttonMode;
    }
}
