/*
 * Shows one saved outfit on an avatar: each clothing slot is the list of child objects under a
 * named group, only the chosen index in that list is active, and the face is a texture set on
 * matFace. Awake finds the groups, and Start fills the lists (hiding every item), then loads the
 * saved indices from PlayerPrefs and shows them. ChangeData swaps one slot at once but keeps the
 * change only in memory until SaveCurrentDresses writes every index back.
 */
using System.Collections.Generic;

using UnityEngine;



/// <summary>
/// The fifth avatar (CharNo 4): its dresses are saved under the "5" keys, which
/// CharacterCustumeGirl1 also reads and sends when CharNo is 4.
/// </summary>
public class CharacterCustumeGirl3 : MonoBehaviour

{

    /// <summary>
    /// Found by child name in Awake; a missing group stays null and makes MakeDress throw in Start.
    /// </summary>
    private Transform hairGroup;

    private Transform upbodyGroup;

    private Transform downGroup;

    private Transform glassGroup;

    private Transform eyesGroup;

    private Transform shoeGroup;



    /// <summary>
    /// Each index is a position in its slot's list. PlayerPrefs gives 0 for a key never saved,
    /// which for glasses is the empty slot.
    /// </summary>
    private int hairNum;

    private int upperNum;

    private int downNum;

    private int glassNum;

    private int EyeNum;

    private int shoeNum;

    private int faceNum;

    public Material matFace;

    public Texture2D[] FaceTexture;


    private string KEY_HAIR = "hairNum5";

    private string KEY_UPPER = "upperNum5";

    private string KEY_DOWN = "downNum5";

    private string KEY_GLASS = "glassNum5";

    private string KEY_Eye = "EyeNum5";

    private string KEY_SHOE = "shoeNum5";

    private string KEY_FACE = "faceNum5";





    /// <summary>
    /// Filled in sibling order, so index n is the group's n-th child (one later for glasses).
    /// </summary>
    private List<GameObject> arrHairs = new List<GameObject>();

    private List<GameObject> arrUpbodies = new List<GameObject>();

    private List<GameObject> arrDownbodies = new List<GameObject>();

    private List<GameObject> arrGlassies = new List<GameObject>();

    private List<GameObject> arrEyes = new List<GameObject>();

    private List<GameObject> arrshoes = new List<GameObject>();



    /// <summary>
    /// Runs before Start, so the groups are found before the lists are built from them.
    /// </summary>
    private void Awake()

    {

        hairGroup = transform.Find("hairGroup");

        upbodyGroup = transform.Find("upbodyGroup");

        downGroup = transform.Find("downBodyGroup");

        glassGroup = transform.Find("glassGroup");

        eyesGroup = transform.Find("eyesGroup");

        shoeGroup = transform.Find("shoeGroup");

    }



    void Start()

    {

        MakeDress(hairGroup, arrHairs);

        MakeDress(upbodyGroup, arrUpbodies);

        MakeDress(downGroup, arrDownbodies);

        MakeDress(eyesGroup, arrEyes);

        MakeDress(shoeGroup, arrshoes);



        // The null at index 0 stands for "no glasses".
        arrGlassies.Add(null);

        // Appended after the null, so glasses child 0 is index 1, and a glassNum of 2 shows the
        // second child.
        MakeDress(glassGroup, arrGlassies);

        // Loaded last, once every list is full, so the saved indices find their items.
        LoadSavedDresses();

    }



    void InitDresses()

    {

        ShowDress(arrHairs, hairNum);

        ShowDress(arrUpbodies, upperNum);

        ShowDress(arrDownbodies, downNum);

        ShowDress(arrGlassies, glassNum);

        ShowDress(arrEyes, EyeNum);

        ShowDress(arrshoes, shoeNum);

        // The face is changed only when its index fits FaceTexture; the other slots are drawn
        // before this check either way.
        if (faceNum < 0 || faceNum >= FaceTexture.Length)
        {
            return;
        }



        matFace.mainTexture = FaceTexture[faceNum];



    }



    /// <summary>
    /// Changes stay in memory until SaveCurrentDresses runs. Unlike in InitDresses, the face index
    /// is not range-checked here, so one outside FaceTexture throws IndexOutOfRangeException.
    /// </summary>
    public void ChangeData(int objNo, int dataNo)

    {



        switch (objNo)

        {

            case 0: // hair

                hairNum = dataNo;

                ShowDress(arrHairs, hairNum);

                break;

            case 1: // upper

                upperNum = dataNo;

                ShowDress(arrUpbodies, upperNum);

                break;

            case 2: // Down

                downNum = dataNo;

                ShowDress(arrDownbodies, downNum);

                break;

            case 3: // glass

                glassNum = dataNo;

                ShowDress(arrGlassies, glassNum);

                break;

            case 4: // shoe

                shoeNum = dataNo;

                ShowDress(arrshoes, shoeNum);

                break;

            case 5: // eye

                EyeNum = dataNo;

                ShowDress(arrEyes, EyeNum);

                break;

            case 6: // face

                faceNum = dataNo;

                matFace.mainTexture = FaceTexture[faceNum];

                break;

            default:

                break;

        }

    }



    /// <summary>
    /// Takes direct children only, appended in sibling order and hidden, so nothing shows until
    /// ShowDress picks one.
    /// </summary>
    private void MakeDress(Transform dressGroup, List<GameObject> dressList)

    {

        foreach (Transform tform in dressGroup)

        {

            dressList.Add(tform.gameObject);

            tform.gameObject.SetActive(false);

        }

    }



    /// <summary>
    /// Hides every item first, so an index out of range, or the null glasses slot, leaves the slot
    /// empty instead of keeping the previous item.
    /// </summary>
    private void ShowDress(List<GameObject> dressList, int dressNumber)

    {

        for (int i = 0; i < dressList.Count; i++)

        {

            if (dressList[i] != null)

            {

                dressList[i].SetActive(false);

            }

        }

        if (dressNumber >= 0 && dressNumber < dressList.Count && dressList[dressNumber] != null)

        {

            dressList[dressNumber].SetActive(true);

        }

    }



    public void SaveCurrentDresses()

    {

        PlayerPrefs.SetInt(KEY_HAIR, hairNum);

        PlayerPrefs.SetInt(KEY_UPPER, upperNum);

        PlayerPrefs.SetInt(KEY_DOWN, downNum);

        PlayerPrefs.SetInt(KEY_GLASS, glassNum);

        PlayerPrefs.SetInt(KEY_Eye, EyeNum);

        PlayerPrefs.SetInt(KEY_SHOE, shoeNum);

        PlayerPrefs.SetInt(KEY_FACE, faceNum);

    }



    /// <summary>
    /// The indices are read without checks; ShowDress and the face check in InitDresses absorb any
    /// that don't fit.
    /// </summary>
    public void LoadSavedDresses()

    {

        hairNum = PlayerPrefs.GetInt(KEY_HAIR);

        upperNum = PlayerPrefs.GetInt(KEY_UPPER);

        downNum = PlayerPrefs.GetInt(KEY_DOWN);

        glassNum = PlayerPrefs.GetInt(KEY_GLASS);

        EyeNum = PlayerPrefs.GetInt(KEY_Eye);

        shoeNum = PlayerPrefs.GetInt(KEY_SHOE);

        faceNum = PlayerPrefs.GetInt(KEY_FACE);

        InitDresses();

    }

}
