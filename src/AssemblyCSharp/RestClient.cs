/*
 * Wraps each server endpoint as a method that fills a WWWForm with that endpoint's fields, builds
 * a POST request to a URL from RestURL and hands it to WaitForRequest as a coroutine on this
 * component. The public methods return at once, and the result comes later through one of the two
 * delegates, called on the main thread when the request finishes. No state is kept between calls,
 * so requests may overlap and their callbacks can return in any order. The form field names are
 * sent exactly as spelled, so they must keep matching what the server reads.
 */
using System.Collections;
using UnityEngine;

namespace AssemblyCSharp
{
    /// <summary>
    /// Must sit on an active GameObject, because every request runs as a coroutine of this
    /// component. Unity stops those coroutines if the object is destroyed or deactivated, and then
    /// neither callback fires.
    /// </summary>
    public class RestClient : MonoBehaviour
    {
        /// <summary>
        /// Receives the raw response body text; turning it into one of the response classes is left
        /// to the caller.
        /// </summary>
        public delegate void OnApiSuccess(string response);
        /// <summary>
        /// Receives the WWW error text, not a server message. A reply whose body reports a failure
        /// status still arrives through OnApiSuccess.
        /// </summary>
        public delegate void OnApiFailure(string message);

        /// <summary>
        /// The privacy, terms and about-us methods all post to the same PRIVACY_URL endpoint and
        /// differ only in the fixed page_id they send.
        /// </summary>
        public void GetPrivacyPolicy(OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("page_id", "2");
            WWW www = new WWW(RestURL.PRIVACY_URL, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void GetTermsConditions(OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("page_id", "1");
            WWW www = new WWW(RestURL.PRIVACY_URL, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// The new password is sent twice, as new_password and confirm_password, so the two always
        /// match and any check of a confirmation entry has to happen before this call.
        /// </summary>
        public void ChangePassword(string userID, string OldPassword, string NewPassword, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", userID);
            form.AddField("old_password", OldPassword);
            form.AddField("new_password", NewPassword);
            form.AddField("confirm_password", NewPassword);
            WWW www = new WWW(RestURL.CHANGE_PASSWORD, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void GetAbousUs(OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("page_id", "7");
            WWW www = new WWW(RestURL.PRIVACY_URL, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// Posts only the user id; whatever the server returns comes back unparsed in the success
        /// text.
        /// </summary>
        public void GetRedeemCode(string UserId, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserId);
            WWW www = new WWW(RestURL.REDEEM_CODE_GENERATE_URL, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// Latitude and longitude are strings and are sent as given, so their formatting, such as
        /// precision and decimal separator, is up to the caller.
        /// </summary>
        public void GenerateCoinNew(string UserId, string latitude, string longitude, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserId);
            form.AddField("latitude", latitude);
            form.AddField("longitude", longitude);
            WWW www = new WWW(RestURL.COIN_GENERATE_NEW, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// points is a string and goes out under the singular field name point.
        /// </summary>
        public void UseCoin(string UserID, string CoinID, string points, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserID);
            form.AddField("coin_id", CoinID);
            form.AddField("point", points);
            WWW www = new WWW(RestURL.USE_COIN_URL, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void UpdateUserProfile(string UserID, string FirstName, string LastName, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("id", UserID);
            form.AddField("first_name", FirstName);
            form.AddField("last_name", LastName);
            WWW www = new WWW(RestURL.UPDATE_USER_PROFILE, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// The only request here keyed by email alone, with no user id.
        /// </summary>
        public void ForgotPassword(string email, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("email", email);

            WWW www = new WWW(RestURL.FORGOT_PASSWORD, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void GetTopTenUserList(string UserID, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserID);
            WWW www = new WWW(RestURL.TOP_TEN_USER_LIST, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void GetMyTotalCoins(string UserID, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserID);
            WWW www = new WWW(RestURL.MY_TOTAL_COINS, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void LogoutUser(string UserID, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserID);
            WWW www = new WWW(RestURL.LOGOUT_USER, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void GetNotificationsList(string UserID, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserID);
            WWW www = new WWW(RestURL.NOTIFICATIONS_LIST, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void UpdateDeviceToken(string UserID, string DeviceToken, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserID);
            form.AddField("device_token", DeviceToken);
            WWW www = new WWW(RestURL.UPDATE_DEVICE_TOKEN, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// user_id is the acting user and attacked_user_id the target.
        /// </summary>
        public void AttackUser(string UserID ,string OtherUserID, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserID);
            form.AddField("attacked_user_id", OtherUserID);
            WWW www = new WWW(RestURL.USER_ATTACK_URL, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void GetRoomLists(string UserID, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserID);
            WWW www = new WWW(RestURL.GROUP_LIST, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }


        /// <summary>
        /// Fire-and-forget form; use CreateRoomCoroutine to wait for the result inside another
        /// coroutine.
        /// </summary>
        public void CreateRoom(string UserID,string title, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserID);
            form.AddField("room_title", title);
            WWW www = new WWW(RestURL.CREATE_GROUP, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// Builds the same request as CreateRoom. Because this is an iterator, nothing runs, not
        /// even the form building, until it is started with StartCoroutine or yielded from a
        /// running coroutine.
        /// </summary>
        public IEnumerator CreateRoomCoroutine(string UserID, string title, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserID);
            form.AddField("room_title", title);
            WWW www = new WWW(RestURL.CREATE_GROUP, form);
            // Yielding on the nested coroutine makes this one resume only after WaitForRequest has
            // finished and already invoked its callback, so code placed after a yield return of
            // this method can rely on that callback having run.
            yield return StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void GetMyRoom(string UserID, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserID);
            WWW www = new WWW(RestURL.GET_MY_ROOM, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void JoinRoom(string UserID, string RoomID,OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserID);
            form.AddField("room_id", RoomID);
            WWW www = new WWW(RestURL.JOIN_ROOM, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void UnJoin(string UserID, string RoomID, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", UserID);
            form.AddField("room_id", RoomID);
            WWW www = new WWW(RestURL.UN_JOIN_ROOM, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// The message text is posted as is; the form encoding handles special characters.
        /// </summary>
        public void AddToChatHistory(string userId, string roomID, string message, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", userId);
            form.AddField("room_id", roomID);
            form.AddField("message", message);
            WWW www = new WWW(RestURL.ADD_TO_CHAT_HISTORY, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void GetChatHistory(string userId, string roomID, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", userId);
            form.AddField("room_id", roomID);
            WWW www = new WWW(RestURL.GET_CHAT_HISTORY, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// No field says whether to follow or unfollow; the same three fields are sent for both.
        /// </summary>
        public void FollowUnFollowUser(string userID, string followUserID, string roomID, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", userID);
            form.AddField("follower_id", followUserID);
            form.AddField("room_id", roomID);
            WWW www = new WWW(RestURL.FOLLOW_UNFOLLOW, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// The caller's id goes out as owner_id and the removed user's id as user_id, which
        /// reverses what user_id carries in the other requests.
        /// </summary>
        public void KickUser(string userID, string kickedUserID, string roomID, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("owner_id", userID);
            form.AddField("room_id", roomID);
            form.AddField("user_id", kickedUserID);
            WWW www = new WWW(RestURL.KICK_USER, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void getAllMysteryBoxes(string userID, string latitude, string longitude, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", userID);
            form.AddField("latitude", latitude);
            form.AddField("longitude", longitude);
            WWW www = new WWW(RestURL.ALL_MYSTERY_BOX, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// The box id field is spelled mistrybox_id here but mistry_box_id in redeemMysteryBox;
        /// each is posted exactly as spelled, so keep them separate.
        /// </summary>
        public void useMysteryBox(string userID, string mysteryboxId, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", userID);
            form.AddField("mistrybox_id", mysteryboxId);
            WWW www = new WWW(RestURL.USE_MYSTERY_BOX, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void getAllMyMysteryBoxes(string userID, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", userID);
            WWW www = new WWW(RestURL.ALL_MY_MYSTERY_BOX, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// userID is the redeeming user and ownerID the box owner, each sent in its own field next
        /// to the redeem code.
        /// </summary>
        public void redeemMysteryBox(string userID, string boxID, string ownerID, string redeemCode, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", userID);
            form.AddField("mistry_box_id", boxID);
            form.AddField("owner_id", ownerID);
            form.AddField("redeem_code", redeemCode);
            WWW www = new WWW(RestURL.REDEEM_MYSTERY_BOX, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void GetIAPPlans(string userID, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", userID);
            WWW www = new WWW(RestURL.GET_IAP_PLANS, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// points is posted under total_satosi, not under point.
        /// </summary>
        public void UpdateUserScore(string userID,string points, OnApiSuccess Success, OnApiFailure Failure)
        {
            WWWForm form = new WWWForm();
            form.AddField("user_id", userID);
            form.AddField("total_satosi",points);
            WWW www = new WWW(RestURL.UPDATE_USER_SCORE,form);
            StartCoroutine(WaitForRequest(www,Success,Failure));
        }

        /// <summary>
        /// Shared completion path for every request: it waits for the WWW to finish, then calls the
        /// success delegate with the body or the failure delegate with the error text. Both
        /// delegates are invoked without a null check, so callers must pass non-null ones.
        /// </summary>
        private IEnumerator WaitForRequest(WWW www,OnApiSuccess SuccessDelegate,OnApiFailure FailureDelegate)
        {
            Debug.Log(""+www.url);
            // Yielding a WWW suspends this coroutine until the download completes or fails, while
            // the rest of the frame loop keeps running.
            yield return www;

            // A null error means only that the transfer succeeded; the body may still carry a
            // failure status, which the caller has to check.
            if (www.error == null)
            {
                string response = www.text;

                // The full response body is logged on every successful call.
                Debug.Log("Response"+response);
                SuccessDelegate(response);
            }
            else
            {
                Debug.Log("WWW Error: " + www.error);
                FailureDelegate(www.error);
            }
        }
    }
}
