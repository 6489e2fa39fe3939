/*
 * Holds the scene names the app loads and unloads by string, so SceneManager calls can share one
 * constant instead of repeating a literal. Each value must match a scene name in the build
 * exactly. Several constants are named differently from their values, such as MAP_SCENE for
 * DemoMapScene and CATCH_COIN_VR_SCENE for ARScene, so go by the value, not the name.
 */
using UnityEngine;

namespace AssemblyCSharp
{
    public class Scenes
    {
        public static readonly string LOGIN_SCENE = "LoginScene";

        public static readonly string TERMS_OF_USE_SCENE = "TermsOfUseScene";

        public static readonly string GAME_MENU_SCENE = "GameMenuScene";

        public static readonly string MAP_SCENE = "DemoMapScene";

        public static readonly string CATCH_COIN_VR_SCENE = "ARScene";

        public static readonly string USER_AR_SCENE = "UserARScene";

        public static readonly string BOX_AR_SCENE = "BoxARScene";

        public static readonly string CHARACTER_SELECTION = "CharacterSelection";

        public static readonly string PROFILE = "Profile";

        public static readonly string SCORE = "ScoreScene";

        public static readonly string REDEEM = "RedeemScene";

        public static readonly string SETTING = "SettingsScene";

        public static readonly string ABOUT = "AboutusScene";

        public static readonly string HELP = "HelpScene";

        public static readonly string PRIVACY_POLICY = "PrivacyPolicyScene";

        public static readonly string TOP_TEN_USERS = "TopTenUsers";

        public static readonly string NOTIFICATIONS = "Notifications";

        public static readonly string WebView = "2.UseWithCode";

        public static readonly string BUY_COIN = "BuyCoins";
    }
}
