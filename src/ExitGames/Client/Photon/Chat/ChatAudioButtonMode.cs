/*
 * Lists the three audio button states of the chat, numbered 0 to 2.
 */
using UnityEngine;

namespace ExitGames.Client.Photon.Chat
{
	public enum ChatAudioButtonMode
	{
		SEND_MY_AUDIO_MESSAGE=0,
		SENDING_MY_AUDIO_MESSAGE=1,
		SENDING_OTHER_AUDIO_MESSAGE=2,
	}
}
