/*
 * Drives the character customisation screen. CharacterParent shifts 10 units along x per
 * character, and Next and Previous walk the line-up to the selected CharNo. A wheel of seven
 * segments lists the current segment's costume options as buttons. Clicking one passes the segment
 * and option index to that character's costume component. Done saves the chosen dresses, stores
 * CharNo in PlayerPrefs and, after three seconds, disconnects Photon and loads the map scene.
 * Because CharNo is static, it survives the scene change and sets the line-up's position when this
 * screen loads again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using AssemblyCSharp;

public class UiManagerCharacterSelection : MonoBehaviour
{
    /// <summary>
    /// Set to the latest instance in Awake.
    /// </summary>
    public static UiManagerCharacterSelection instance = null;

   
    public GameObject CharacterParent;
    /// <summary>
    /// Selected character, 0 to 4. It is static, so it keeps its value across scene loads.
    /// </summary>
    public static int CharNo;
    /// <summary>
    /// Target x of CharacterParent, kept at -10 times CharNo by Awake and by the Next and Previous
    /// buttons.
    /// </summary>
    float posX;

    public CharacterCustume c;
    public CharacterCustume1 c1;
    public CharacterCustumeGirl1 c2;
    public CharacterCustumeGirl2 c3;
    public CharacterCustumeGirl3 c4;
	public SceneProgress SceneProgress;

    //Wheel
    public Image imgWheel;
    /// <summary>
    /// Spawned into Parent once per costume option.
    /// </summary>
    public GameObject Prefeb;
    public Transform Parent;
    /// <summary>
    /// Entries 0 to 4 must all be set, because Next, Previous and ResetCharacterRotation use each
    /// one.
    /// </summary>
    public Transform[] Character;

    public Button btnNext;
    public Button btnPRV;

    /// <summary>
    /// Indexed by CharNo, then by wheel segment 0 to 6, then by option.
    /// </summary>
    public CharacterCustomImageClass[] CharacterCustomImage;
    public Texture2D[] FaceTexture;

    public static bool _MapUnload = false;

    /// <summary>
    /// Buttons for the current segment, destroyed by RemoveOldData.
    /// </summary>
    public List<GameObject> PrefebList = new List<GameObject>();

    /// <summary>
    /// Wheel segment whose options are shown; it wraps back to 0 once it reaches 7.
    /// </summary>
    int selectionObjectNo = 0;

    /// <summary>
    /// Places the line-up for the stored CharNo; for example, CharNo 3 puts CharacterParent at x
    /// -30. CharNo 0 leaves its position unchanged and posX at 0. It then builds segment 0's
    /// buttons and hides the loading overlay.
    /// </summary>
    void Awake()
    {
        Debug.Log("Char NOxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx" + CharNo);
        switch (CharNo)
        {
            case 1:
                posX = -10;
                CharacterParent.transform.position = new Vector3(-10, CharacterParent.transform.position.y, CharacterParent.transform.position.z);
                break;
            case 2:
                posX = -20;
                CharacterParent.transform.position = new Vector3(-20, CharacterParent.transform.position.y, CharacterParent.transform.position.z);
                break;
            case 3:
                posX = -30;
                CharacterParent.transform.position = new Vector3(-30, CharacterParent.transform.position.y, CharacterParent.transform.position.z);
                break;
            case 4:
                posX = -40;
                CharacterParent.transform.position = new Vector3(-40, CharacterParent.transform.position.y, CharacterParent.transform.position.z);
                break;
        }
        ResetWheel();
		this.SceneProgress.Hide(false);
        instance = this;
    }
    /// <summary>
    /// Waits three seconds, the same delay as LoadScene, before dropping the Photon connection.
    /// </summary>
    IEnumerator DisconnectFromPhoton()
    {
        yield return new WaitForSeconds(3f);
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// Clears the buttons, turns the wheel 51.433 degrees (one seventh of a turn) over 0.4 s, and
    /// rebuilds when the last turn ends. The index advances now, before the delayed rebuild reads it.
    /// </summary>
    public void Action_btnWheel()
    {
        RemoveOldData();
        imgWheel.transform.DORotate(new Vector3(imgWheel.transform.eulerAngles.x, imgWheel.transform.eulerAngles.y, imgWheel.transform.eulerAngles.z + 51.433f), 0.4f, RotateMode.Fast);
        CancelInvoke("SetObjectDataInUI");
        Invoke("SetObjectDataInUI", 0.4f);
        selectionObjectNo++;
    }
    /// <summary>
    /// Returns the wheel to segment 0 with zero rotation and rebuilds its buttons at once.
    /// </summary>
    void ResetWheel()
    {

        RemoveOldData();
        imgWheel.transform.eulerAngles = new Vector3(0, 0, 0);
        selectionObjectNo = 0;
        SetObjectDataInUI();
    }

    /// <summary>
    /// After the seventh turn the index reaches 7 and wraps to 0, matching the wheel's full turn.
    /// </summary>
    void SetObjectDataInUI()
    {
        if (selectionObjectNo >= 7)
        {
            selectionObjectNo = 0;
        }

        // Creates one button per sprite of the current character and segment.
        for (int i = 0; i < CharacterCustomImage[CharNo].data[selectionObjectNo].spObject.Length; i++)
        {
            GameObject obj = Instantiate(Prefeb);
            obj.transform.SetParent(Parent, false);

            Button btnCharacterObject = obj.GetComponent<PrefebScript>().btnObject;
            obj.GetComponent<PrefebScript>().No = i;
            obj.GetComponent<PrefebScript>().ObjImage.sprite = CharacterCustomImage[CharNo].data[selectionObjectNo].spObject[i];

            // The segment is read when the button is clicked. Example: with CharNo 2 on segment 3,
            // the third button calls c2.ChangeData(3, 2).
            btnCharacterObject.onClick.AddListener(() =>
            {
                switch (CharNo)
                {
                    case 0:
                        c.ChangeData(selectionObjectNo, obj.GetComponent<PrefebScript>().No);
                        break;
                    case 1:
                        c1.ChangeData(selectionObjectNo, obj.GetComponent<PrefebScript>().No);
                        break;
                    case 2:
                        c2.ChangeData(selectionObjectNo, obj.GetComponent<PrefebScript>().No);
                        break;
                    case 3:
                        c3.ChangeData(selectionObjectNo, obj.GetComponent<PrefebScript>().No);
                        break;
                    case 4:
                        c4.ChangeData(selectionObjectNo, obj.GetComponent<PrefebScript>().No);
                        break;
                }
            });

            PrefebList.Add(obj);
        }
    }

    /// <summary>
    /// Destroys every spawned option button and empties the list, so the next segment starts with
    /// none.
    /// </summary>
    void RemoveOldData()
    {
        int count = PrefebList.Count;
        for (int i = 0; i < count; i++)
        {
            Destroy(PrefebList[i]);
        }
        PrefebList.Clear();
    }

    /// <summary>
    /// Stops at the last character. Example: CharNo 1 becomes 2, and posX goes from -10 to -20, the
    /// same spot Awake uses for 2.
    /// </summary>
    public void Action_btnNext()
    {
        if (CharNo >= 4)
        {
            return;
        }
        CharNo++;
        ResetWheel();
        // Both buttons stay disabled until ResetCharacterRotation finishes, so a second move can't
        // start mid-walk.
        btnNext.interactable = false;
        btnPRV.interactable = false;
        posX = posX - 10.0f;
        // Each character turns 90 degrees and plays the walk clip while the parent slides over 2
        // seconds.
        Character[0].DORotate(new Vector3(Character[0].eulerAngles.x, Character[0].eulerAngles.y + 90, Character[0].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[1].DORotate(new Vector3(Character[1].eulerAngles.x, Character[1].eulerAngles.y + 90, Character[1].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[2].DORotate(new Vector3(Character[2].eulerAngles.x, Character[2].eulerAngles.y + 90, Character[2].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[3].DORotate(new Vector3(Character[3].eulerAngles.x, Character[3].eulerAngles.y + 90, Character[3].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[4].DORotate(new Vector3(Character[4].eulerAngles.x, Character[4].eulerAngles.y + 90, Character[4].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[0].GetComponent<Animator>().CrossFade("WALK00_F 0", 0.2f);
        Character[1].GetComponent<Animator>().CrossFade("WALK00_F 0", 0.2f);
        Character[2].GetComponent<Animator>().CrossFade("WALK00_F 0", 0.2f);
        Character[3].GetComponent<Animator>().CrossFade("WALK00_F 0", 0.2f);
        Character[4].GetComponent<Animator>().CrossFade("WALK00_F 0", 0.2f);
        CharacterParent.transform.DOMoveX(posX, 2.0f);
        StartCoroutine(ResetCharacterRotation());
    }
    /// <summary>
    /// After 1.5 seconds it switches to the idle clip. Another 0.5 seconds later, as the 2 second
    /// slide ends, it turns every character to yaw 180 and re-enables navigation.
    /// </summary>
    IEnumerator ResetCharacterRotation()
    {
        yield return new WaitForSeconds(1.5f);
        Character[0].GetComponent<Animator>().CrossFade("WAIT00", 0.2f);
        Character[1].GetComponent<Animator>().CrossFade("WAIT00", 0.2f);
        Character[2].GetComponent<Animator>().CrossFade("WAIT00", 0.2f);
        Character[3].GetComponent<Animator>().CrossFade("WAIT00", 0.2f);
        Character[4].GetComponent<Animator>().CrossFade("WAIT00", 0.2f);
        yield return new WaitForSeconds(0.5f);
          Character[0].DORotate(new Vector3(Character[0].eulerAngles.x, 180, Character[0].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[1].DORotate(new Vector3(Character[1].eulerAngles.x, 180, Character[1].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[2].DORotate(new Vector3(Character[2].eulerAngles.x, 180, Character[2].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[3].DORotate(new Vector3(Character[3].eulerAngles.x, 180, Character[3].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[4].DORotate(new Vector3(Character[4].eulerAngles.x, 180, Character[4].eulerAngles.z), 0.1f, RotateMode.Fast);
        btnNext.interactable = true;
        btnPRV.interactable = true;
    }

    /// <summary>
    /// Mirror of Next: it stops at character 0, turns the other way and moves the line-up 10 units
    /// toward +x.
    /// </summary>
    public void Action_btnPRV()
    {
        if (CharNo <= 0)
        {
            return;
        }
        CharNo--;
        ResetWheel();

        posX = posX + 10.0f;
        btnNext.interactable = false;
        btnPRV.interactable = false;
        Character[0].DORotate(new Vector3(Character[0].eulerAngles.x, Character[0].eulerAngles.y - 90, Character[0].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[1].DORotate(new Vector3(Character[1].eulerAngles.x, Character[1].eulerAngles.y - 90, Character[1].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[2].DORotate(new Vector3(Character[2].eulerAngles.x, Character[2].eulerAngles.y - 90, Character[2].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[3].DORotate(new Vector3(Character[3].eulerAngles.x, Character[3].eulerAngles.y - 90, Character[3].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[4].DORotate(new Vector3(Character[4].eulerAngles.x, Character[4].eulerAngles.y - 90, Character[4].eulerAngles.z), 0.1f, RotateMode.Fast);
        Character[0].GetComponent<Animator>().CrossFade("WALK00_F 0", 0.2f);
        Character[1].GetComponent<Animator>().CrossFade("WALK00_F 0", 0.2f);
        Character[2].GetComponent<Animator>().CrossFade("WALK00_F 0", 0.2f);
        Character[3].GetComponent<Animator>().CrossFade("WALK00_F 0", 0.2f);
        Character[4].GetComponent<Animator>().CrossFade("WALK00_F 0", 0.2f);
        CharacterParent.transform.DOMoveX(posX, 2.0f);
        StartCoroutine(ResetCharacterRotation());
    }

    /// <summary>
    /// Saves the dresses of the selected character; any CharNo other than 0 to 3 goes to c4.
    /// </summary>
    public void Action_btnDone_CharacterSelection()
    {


        if (CharNo == 0)
        {
            c.SaveCurrentDresses();
        }
        else if (CharNo == 1)
        {
            c1.SaveCurrentDresses();
        }
        else if (CharNo == 2)
        {
            c2.SaveCurrentDresses();
        }
        else if (CharNo == 3)
        {
            c3.SaveCurrentDresses();
        }
        else
        {
            c4.SaveCurrentDresses();
        }
		this.SceneProgress.Show(false);
		// Stored under the key "CharNO" in PlayerPrefs.
		PlayerPrefs.SetInt("CharNO", CharNo);
		// Both coroutines wait three seconds, so the disconnect and the scene load start at about
		// the same time.
		StartCoroutine(DisconnectFromPhoton());
		StartCoroutine(LoadScene(Scenes.MAP_SCENE));
    }

    /// <summary>
    /// Shows the overlay again after the wait, then polls the async load once per frame until it is
    /// done.
    /// </summary>
    IEnumerator LoadScene(string scene)
    {
        yield return new WaitForSeconds(3f);
		this.SceneProgress.Show(false);
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);

        while (!ao.isDone)
        {

            yield return null;
        }
    }

}

/// <summary>
/// Serializable so Unity can store it in the public array; there is one entry per character.
/// </summary>
[System.Serializable]
public class CharacterCustomImageClass
{
    public DataClass[] data;
}
/// <summary>
/// Sprites for the options of one wheel segment.
/// </summary>
[System.Serializable]
public class DataClass
{
    public Sprite[] spObject;
}
