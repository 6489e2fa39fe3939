/*
 * Per-button data for a wheel option: its index No, sprite and button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefebScript : MonoBehaviour
{
    public int No;
    public Image ObjImage;
    public Button btnObject;
}
