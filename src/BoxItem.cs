/*
 * Fills one list row from a box record: title and address text, and an image fetched in a
 * coroutine from the base URL plus the box's image path.
 */
using com.sybero.mysterybox.myboxes;
using UnityEngine;
using UnityEngine.UI;

public class BoxItem : MonoBehaviour
{
    public Image BoxImage;
    public Text Name;
    public Text Address;
    /// <summary>
    /// The caller attaches the redeem action to this button; this component only exposes it.
    /// </summary>
    public Button RedeemButton;

    public void setData(string imageBaseUrl, MyMysteryBox data)
    {
        StartCoroutine(Utils.setImage(BoxImage,imageBaseUrl+data.image));
        Name.text = data.title;
        Address.text = data.address;
    }
}
