/*
 * Builds every endpoint URL from one base address, each a fixed path under users/ ending in .json.
 * Static field initializers run in textual order, so BASE_URL must stay declared above the fields
 * that use it. If it were moved below them, it would still be null when they are built, and each
 * URL would be only its path.
 */
using UnityEngine;

public class RestURL
{
	/// <summary>
	/// Ends with a slash, so each path is appended without one; for example, LOGIN_URL becomes the
	/// base followed by users/login.json.
	/// </summary>
	public static readonly string BASE_URL = "https://game-server.example/admin/api/";

	/// <summary>
	/// Ends in an open email query parameter, so appending an address fills it. No other URL in
	/// this class is built from it.
	/// </summary>
	public static readonly string BASE_URL_REDEEM = "https://game-server.example/?email=";

	public static readonly string LOGIN_URL = BASE_URL + "users/login.json";
	public static readonly string REGISTER_URL = BASE_URL + "users/signup.json";
	/// <summary>
	/// Shared by three RestClient calls, which tell their pages apart by page_id, not by URL.
	/// </summary>
	public static readonly string PRIVACY_URL = BASE_URL + "users/cmsPages.json";
	public static readonly string CHANGE_PASSWORD = BASE_URL + "users/changePassword.json";
    public static readonly string REDEEM_CODE_GENERATE_URL = BASE_URL + "users/redeemCode.json";
	public static readonly string USE_COIN_URL = BASE_URL + "users/useCoin.json";
	public static readonly string UPDATE_USER_PROFILE = BASE_URL + "users/edituser.json";
	public static readonly string COIN_GENERATE_NEW = BASE_URL + "users/generateRandomPoints.json";
	public static readonly string FORGOT_PASSWORD = BASE_URL + "users/forgotPassword.json";
	public static readonly string TOP_TEN_USER_LIST = BASE_URL + "users/getTopScorer.json";
	public static readonly string MY_TOTAL_COINS = BASE_URL + "users/getMyTotalCoins.json";
	public static readonly string LOGOUT_USER = BASE_URL + "users/logout.json";
	public static readonly string NOTIFICATIONS_LIST = BASE_URL + "users/notifications.json";
	public static readonly string UPDATE_DEVICE_TOKEN = BASE_URL + "users/updateToken.json";
	public static readonly string USER_ATTACK_URL = BASE_URL + "users/userAttack.json";
	public static readonly string GROUP_LIST = BASE_URL + "users/getExistingRooms.json";
	public static readonly string CREATE_GROUP = BASE_URL + "users/createRooms.json";
	public static readonly string GET_MY_ROOM = BASE_URL + "users/getMyRoom.json";
	public static readonly string JOIN_ROOM = BASE_URL + "users/joinRooms.json";
	public static readonly string UN_JOIN_ROOM = BASE_URL + "users/unJoinFromRoom.json";
	public static readonly string GET_CHAT_HISTORY = BASE_URL + "users/getMyChat.json";
	public static readonly string ADD_TO_CHAT_HISTORY = BASE_URL + "users/saveChatHistory.json";
	public static readonly string FOLLOW_UNFOLLOW = BASE_URL + "users/userFollowUnfollow.json";
	/// <summary>
	/// The owner-side path matches the owner_id field that RestClient.KickUser sends.
	/// </summary>
	public static readonly string KICK_USER = BASE_URL + "users/ownerDeleteUserFromRoom.json";
	public static readonly string ALL_MYSTERY_BOX = BASE_URL + "users/getAllMistryBox.json";
	public static readonly string USE_MYSTERY_BOX = BASE_URL + "users/useMistryBox.json";
	public static readonly string ALL_MY_MYSTERY_BOX = BASE_URL + "users/getAllMyMistryBox.json";
	public static readonly string REDEEM_MYSTERY_BOX = BASE_URL + "users/mistryBoxRedeemRequest.json";
	public static readonly string GET_IAP_PLANS = BASE_URL + "users/getAllPlans.json";
	public static readonly string UPDATE_USER_SCORE = BASE_URL + "users/updateUserScore.json";
}
