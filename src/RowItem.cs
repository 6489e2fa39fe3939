/*
 * Holds the text and image references one leaderboard row fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class RowItem : MonoBehaviour
{
	public Text TextName;
	public Text TextScore;
    public Image ImageBitCoin;
	public Image FollowUnFollowImage;
}
