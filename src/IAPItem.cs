/*
 * A list row for one purchase plan. setData fills the subtitle, the price label and the image and
 * stores the click callback. The buy button then hands the stored plan to that callback.
 */
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;

public class IAPItem : MonoBehaviour {

    public delegate void OnButtonClick(IAPPlan iapPlan);

    public Text MainTitle;
    public Text SubTitle;
    public Image PlanImage;
    public Button BuyButton;
    public OnButtonClick onButtonClick;
    
    private IAPPlan iapPlan;

    public void setData(IAPPlan iapPlan,  OnButtonClick onButtonClick) {

        this.iapPlan = iapPlan;
        this.onButtonClick = onButtonClick;

        SubTitle.text = iapPlan.plan_name;
        BuyButton.GetComponentInChildren<Text>().text = "Buy for $"+iapPlan.price;
        StartCoroutine(Utils.setImage(PlanImage, iapPlan.image));
    }

    // Use this for initialization
    void Start () {
        
        BuyButton.onClick.AddListener(() => {
            // The callback is null until setData runs, so an earlier click does nothing.
            if(onButtonClick != null){
                onButtonClick(iapPlan);
            }
        });

    }
}
