// The layout of the store (BuyCoins): the controller with the RestClient and IAPPurchaser it gets
// from its own object, its dialogs hidden until used, and the IAPItem prefab that it lists each
// plan with (its buy button holds the "Buy for $…" label as a child Text).
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Layouts
    {
        static void RegisterStore() => Engine.RegisterScene(Scenes.BUY_COIN, () =>
        {
            var store = new GameObject(nameof(BuyCoinsController));
            store.AddComponent<RestClient>();
            store.AddComponent<IAPPurchaser>();
            var controller = store.AddComponent<BuyCoinsController>();
            controller.IAPPreab = Engine.BuildAsset(IAPItemPrefab);
            Fill(controller);
            controller.ProgressDialog.gameObject.SetActive(false);
            controller.AlertDialog.gameObject.SetActive(false);
        });

        static GameObject IAPItemPrefab()
        {
            var item = new GameObject(nameof(IAPItem)).AddComponent<IAPItem>();
            Fill(item);
            new GameObject("BuyText").AddComponent<Text>().transform.SetParent(item.BuyButton.transform, false);
            return item.gameObject;
        }
    }
}
