/*
 * Builds an outfit picker from the child objects under six named group transforms, shows one item
 * per group, swaps a face texture, and keeps the choice in PlayerPrefs under keys ending in 2.
 * Awake seeds default indices on first launch and finds the groups. Start fills the item lists,
 * then loads and applies the saved indices, so the lists exist before any index is shown.
 * ChangeData changes what is visible in memory only, and SaveCurrentDresses writes the seven
 * indices back. Over Photon, the owner sends its saved PlayerPrefs values and the remote copies
 * apply the seven ints they receive.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.SceneManagement;



public class CharacterCustume1 : Photon.MonoBehaviour, IPunObservable

{

    private Transform hairGroup;

    private Transform upbodyGroup;

    private Transform downGroup;

    private Transform glassGroup;

    private Transform eyesGroup;

    private Transform shoeGroup;



    private int hairNum;

    private int upperNum;

    private int downNum;

    private int glassNum;

    private int EyeNum;

    private int shoeNum;

    private int faceNum;

    public Material matFace;

    public Texture2D[] FaceTexture;


    /// <summary>
    /// These PlayerPrefs keys are also read when sending state over the network, so renaming one
    /// changes both what is saved and what is sent.
    /// </summary>
    private string KEY_HAIR = "hairNum2";

    private string KEY_UPPER = "upperNum2";

    private string KEY_DOWN = "downNum2";

    private string KEY_GLASS = "glassNum2";

    private string KEY_Eye = "EyeNum2";

    private string KEY_SHOE = "shoeNum2";

    private string KEY_FACE = "faceNum2";





    private List<GameObject> arrHairs = new List<GameObject>();

    private List<GameObject> arrUpbodies = new List<GameObject>();

    private List<GameObject> arrDownbodies = new List<GameObject>();

    private List<GameObject> arrGlassies = new List<GameObject>();

    private List<GameObject> arrEyes = new List<GameObject>();

    private List<GameObject> arrshoes = new List<GameObject>();



    private void Awake()

    {

        

        // This runs on first launch only. It writes starting indices so that LoadSavedDresses in
        // Start reads them instead of the GetInt default of 0. faceNum is still 0 here, so face 0
        // is saved as well. The flag key is then set so later launches keep the player's choices.
        if (!PlayerPrefs.HasKey("_isFirstChar2"))

        {

            hairNum = 0;

            upperNum = 2;

            downNum = 3;

            glassNum = 0;

            EyeNum = 1;

            shoeNum = 0;



            SaveCurrentDresses();

            PlayerPrefs.SetInt("_isFirstChar2", 2);

        }



        // transform.Find looks only at direct children by name. A missing group gives null, and
        // MakeDress in Start would then throw when it enumerates it.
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



        // Slot 0 of the glass list is a null placeholder that means no glasses, so real glasses
        // start at index 1. With three children under glassGroup the list is [null, g0, g1, g2],
        // and glassNum 2 shows g1.
        arrGlassies.Add(null);

        MakeDress(glassGroup, arrGlassies);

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

        // The face index is range-checked first, so an out-of-range saved or received value leaves
        // the material's current texture unchanged.
        if (faceNum < 0 || faceNum >= FaceTexture.Length)
        {
            return;
        }

            

        matFace.mainTexture = FaceTexture[faceNum];



    }



    /// <summary>
    /// Maps a numeric slot to a category: 0 hair, 1 upper, 2 down, 3 glass, 4 shoe, 5 eye, 6 face.
    /// Any other objNo is ignored. The index is shown but not persisted until SaveCurrentDresses
    /// runs.
    /// </summary>
    public void ChangeData(int objNo, int dataNo)

    {



        switch (objNo)

        {

            case 0: // hair

                hairNum = dataNo;

                ChangeDress(DressKind2.hair, false);

                break;

            case 1: // upper

                upperNum = dataNo;

                ChangeDress(DressKind2.upbody, false);

                break;

            case 2: // Down

                downNum = dataNo;

                ChangeDress(DressKind2.downbody, false);

                break;

            case 3: // glass

                glassNum = dataNo;

                ChangeDress(DressKind2.glass, false);

                break;

            case 4: // shoe

                shoeNum = dataNo;

                ChangeDress(DressKind2.shoe, false);

                break;

            case 5: // eye

                EyeNum = dataNo;

                ChangeDress(DressKind2.eyes, false);

                break;

            case 6: // face

                faceNum = dataNo;

                // This path indexes FaceTexture directly, without the check in InitDresses, so
                // dataNo must be within its bounds.
                matFace.mainTexture = FaceTexture[faceNum];

                break;

            default:

                break;

        }

    }



    private void MakeDress(Transform dressGroup, List<GameObject> dressList)

    {

        // Enumerating a Transform yields its direct children in hierarchy order, which fixes each
        // item's index. Each item is hidden so that only ShowDress decides what is visible.
        foreach (Transform tform in dressGroup)

        {

            dressList.Add(tform.gameObject);

            tform.gameObject.SetActive(false);

        }

    }



    /// <summary>
    /// Hides every item, then shows only the one at dressNumber if it is in range and not null.
    /// Index 7 in a five-item list, or 0 in the glass list, leaves the whole category hidden.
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



    public void ChangeDress(DressKind2 dKind, bool isBackward = false)

    {

        switch (dKind)

        {

            case DressKind2.hair:

                ChangeNextDress(arrHairs, ref hairNum, isBackward);

                break;



            case DressKind2.upbody:

                ChangeNextDress(arrUpbodies, ref upperNum, isBackward);



                break;



            case DressKind2.downbody:

                ChangeNextDress(arrDownbodies, ref downNum, isBackward);



                break;



            case DressKind2.glass:

                ChangeNextDress(arrGlassies, ref glassNum, isBackward);

                break;



            case DressKind2.eyes:

                ChangeNextDress(arrEyes, ref EyeNum, isBackward);

                break;



            case DressKind2.shoe:

                ChangeNextDress(arrshoes, ref shoeNum, isBackward);



                break;

        }

    }



    /// <summary>
    /// Shows the item at the index the caller has already stored in dressNum.
    /// </summary>
    private void ChangeNextDress(List<GameObject> dressList, ref int dressNum, bool isBackward = false)

    {

        ShowDress(dressList, dressNum);

    }



    /// <summary>
    /// Indices must be in range for their list, or the list indexer throws. The glass case returns
    /// "empty" for the null placeholder at slot 0.
    /// </summary>
    public string GetCurrentDressName(DressKind2 dKind)

    {

        string strName = string.Empty;

        switch (dKind)

        {

            case DressKind2.hair:

                strName = arrHairs[hairNum].name;

                break;



            case DressKind2.upbody:

                strName = arrUpbodies[upperNum].name;

                break;



            case DressKind2.downbody:

                strName = arrDownbodies[downNum].name;

                break;



            case DressKind2.eyes:

                strName = arrEyes[EyeNum].name;

                break;



            case DressKind2.shoe:

                strName = arrshoes[shoeNum].name;

                break;

            case DressKind2.glass:

                strName = (arrGlassies[glassNum] != null) ? arrGlassies[glassNum].name : "empty";

                break;

        }

        return strName;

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



    public void LoadSavedDresses()

    {



        // GetInt returns 0 for a missing key, which selects the first item, or no glasses.
        hairNum = PlayerPrefs.GetInt(KEY_HAIR);

        upperNum = PlayerPrefs.GetInt(KEY_UPPER);

        downNum = PlayerPrefs.GetInt(KEY_DOWN);

        glassNum = PlayerPrefs.GetInt(KEY_GLASS);

        EyeNum = PlayerPrefs.GetInt(KEY_Eye);

        shoeNum = PlayerPrefs.GetInt(KEY_SHOE);

        faceNum = PlayerPrefs.GetInt(KEY_FACE);

        InitDresses();



    }



    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)

    {

        // The writer sends the saved PlayerPrefs values, not the live fields, so an unsaved
        // ChangeData choice is not sent. The reader takes the seven ints in the same order: hair,
        // upper, down, glass, eye, shoe, face.
        if (stream.isWriting)

        {

            stream.SendNext(PlayerPrefs.GetInt(KEY_HAIR));

            stream.SendNext(PlayerPrefs.GetInt(KEY_UPPER));

            stream.SendNext(PlayerPrefs.GetInt(KEY_DOWN));

            stream.SendNext(PlayerPrefs.GetInt(KEY_GLASS));

            stream.SendNext(PlayerPrefs.GetInt(KEY_Eye));

            stream.SendNext(PlayerPrefs.GetInt(KEY_SHOE));

            stream.SendNext(PlayerPrefs.GetInt(KEY_FACE));



        }



        else

        {

            hairNum = (int)stream.ReceiveNext();

            upperNum = (int)stream.ReceiveNext();

            downNum = (int)stream.ReceiveNext();

            glassNum = (int)stream.ReceiveNext();

            EyeNum = (int)stream.ReceiveNext();

            shoeNum = (int)stream.ReceiveNext();

            faceNum = (int)stream.ReceiveNext();

            InitDresses();

        }

    }

}
