/*
 * Fills one chat bubble from a text message and hides its timestamp. Messages from others are
 * aligned left, while the player's own messages keep the prefab's alignment.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemChatMessage : MonoBehaviour
{
	public Text SenderName,Message,MessageTime;

	public void SetTextMessage(ChatMessageNamespace.ChatTextMessage textMessage,bool myMessage)
	{
		// The name and the body go through ArabicFixerTool.FixLine before display; the timestamp
		// is shown raw.
		SenderName.text = ArabicFixerTool.FixLine(textMessage.SenderName);
		Message.text = ArabicFixerTool.FixLine(textMessage.TextMessage);
		MessageTime.text = textMessage.TimeStamp;
		MessageTime.gameObject.SetActive (false);
		if (!myMessage) {
			SenderName.alignment = TextAnchor.MiddleLeft;
			Message.alignment = TextAnchor.MiddleLeft;
		}
	}
}
