/*
 * Drives the same outfit scheme for a second body. It finds six named child groups, fills one item
 * list per group, shows a single item in each, and swaps a face texture. On first launch it stores
 * default indices under keys ending in 3. Which saved outfit it loads and sends depends on the
 * static UiManagerCharacterSelection.CharNo: 2 selects its own keys, 3 the keys ending in 4, and
 * any other value the keys ending in 5. The class is a plain MonoBehaviour, and its
 * OnPhotonSerializeView is an ordinary private method.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.SceneManagement;



public class CharacterCustumeGirl1 : MonoBehaviour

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


    private string KEY_HAIR = "hairNum3";

    private string KEY_UPPER = "upperNum3";

    private string KEY_DOWN = "downNum3";

    private string KEY_GLASS = "glassNum3";

    private string KEY_Eye = "EyeNum3";

    private string KEY_SHOE = "shoeNum3";

    private string KEY_FACE = "faceNum3";





    private List<GameObject> arrHairs = new List<GameObject>();

    private List<GameObject> arrUpbodies = new List<GameObject>();

    private List<GameObject> arrDownbodies = new List<GameObject>();

    private List<GameObject> arrGlassies = new List<GameObject>();

    private List<GameObject> arrEyes = new List<GameObject>();

    private List<GameObject> arrshoes = new List<GameObject>();



    private void Awake()

    {



        // This runs once per install. It seeds defaults under the keys ending in 3 and then sets
        // the flag. Only the CharNo 2 branch of LoadSavedDresses reads these keys.
        if (!PlayerPrefs.HasKey("_isFirstChar3"))

        {

            hairNum = 0;

            upperNum = 2;

            downNum = 3;

            glassNum = 0;

            EyeNum = 1;

            shoeNum = 0;



            SaveCurrentDresses();

            PlayerPrefs.SetInt("_isFirstChar3", 3);

        }



        // Each group must be a direct child with exactly this name. Otherwise Find returns null
        // and Start throws in MakeDress.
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



        // The null at slot 0 makes glass index 0 mean no glasses. Real glasses take indices from 1
        // in child order.
        arrGlassies.Add(null);

        MakeDress(glassGroup, arrGlassies);

        // Loading runs after every list is built, because InitDresses indexes into them.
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

        // An invalid face index is skipped, leaving whatever texture the material already had.
        if (faceNum < 0 || faceNum >= FaceTexture.Length)
        {
            return;
        }



        matFace.mainTexture = FaceTexture[faceNum];



    }



    /// <summary>
    /// objNo selects the category (0 hair, 1 upper, 2 down, 3 glass, 4 shoe, 5 eye, 6 face), and
    /// other values do nothing. The change lives in the field until SaveCurrentDresses writes the
    /// keys ending in 3.
    /// </summary>
    public void ChangeData(int objNo, int dataNo)

    {



        switch (objNo)

        {

            case 0: // hair

                hairNum = dataNo;

                ChangeDress(DressKind5.hair, false);

                break;

            case 1: // upper

                upperNum = dataNo;

                ChangeDress(DressKind5.upbody, false);

                break;

            case 2: // Down

                downNum = dataNo;

                ChangeDress(DressKind5.downbody, false);

                break;

            case 3: // glass

                glassNum = dataNo;

                ChangeDress(DressKind5.glass, false);

                break;

            case 4: // shoe

                shoeNum = dataNo;

                ChangeDress(DressKind5.shoe, false);

                break;

            case 5: // eye

                EyeNum = dataNo;

                ChangeDress(DressKind5.eyes, false);

                break;

            case 6: // face

                faceNum = dataNo;

                // This indexes FaceTexture directly, so dataNo must be a valid texture index.
                matFace.mainTexture = FaceTexture[faceNum];

                break;

            default:

                break;

        }

    }



    private void MakeDress(Transform dressGroup, List<GameObject> dressList)

    {

        // The child order under each group fixes item indices. All items start hidden.
        foreach (Transform tform in dressGroup)

        {

            dressList.Add(tform.gameObject);

            tform.gameObject.SetActive(false);

        }

    }



    /// <summary>
    /// Turns every non-null item off, then turns on the item at dressNumber only if that index is
    /// in range and not null. For example, with four shoes, shoeNum 4 hides all shoes and does not
    /// throw.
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



    public void ChangeDress(DressKind5 dKind, bool isBackward = false)

    {

        switch (dKind)

        {

            case DressKind5.hair:

                ChangeNextDress(arrHairs, ref hairNum, isBackward);

                break;



            case DressKind5.upbody:

                ChangeNextDress(arrUpbodies, ref upperNum, isBackward);



                break;



            case DressKind5.downbody:

                ChangeNextDress(arrDownbodies, ref downNum, isBackward);



                break;



            case DressKind5.glass:

                ChangeNextDress(arrGlassies, ref glassNum, isBackward);

                break;



            case DressKind5.eyes:

                ChangeNextDress(arrEyes, ref EyeNum, isBackward);

                break;



            case DressKind5.shoe:

                ChangeNextDress(arrshoes, ref shoeNum, isBackward);



                break;

        }

    }



    /// <summary>
    /// Displays the index already written into dressNum by the caller.
    /// </summary>
    private void ChangeNextDress(List<GameObject> dressList, ref int dressNum, bool isBackward = false)

    {

        ShowDress(dressList, dressNum);

    }



    /// <summary>
    /// The selected index must be valid for its list, or the indexer throws. The glass slot 0
    /// placeholder yields "empty".
    /// </summary>
    public string GetCurrentDressName(DressKind5 dKind)

    {

        string strName = string.Empty;

        switch (dKind)

        {

            case DressKind5.hair:

                strName = arrHairs[hairNum].name;

                break;



            case DressKind5.upbody:

                strName = arrUpbodies[upperNum].name;

                break;



            case DressKind5.downbody:

                strName = arrDownbodies[downNum].name;

                break;



            case DressKind5.eyes:

                strName = arrEyes[EyeNum].name;

                break;



            case DressKind5.shoe:

                strName = arrshoes[shoeNum].name;

                break;

            case DressKind5.glass:

                strName = (arrGlassies[glassNum] != null) ? arrGlassies[glassNum].name : "empty";

                break;

        }

        return strName;

    }



    public void SaveCurrentDresses()

    {

        // These writes always go to the keys ending in 3, whatever CharNo is. A later load with
        // CharNo 3 or another value will not see them.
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

        Debug.Log("Char No" + UiManagerCharacterSelection.CharNo);

        // The outfit applied depends on CharNo, not on this component. With CharNo 2 it uses its
        // own keys. With 3 it uses the keys ending in 4, which CharacterCustumeGirl2 writes. Any
        // other value uses keys ending in 5. Missing keys read as 0.
        if (UiManagerCharacterSelection.CharNo == 2)

        {

            hairNum = PlayerPrefs.GetInt(KEY_HAIR);

            upperNum = PlayerPrefs.GetInt(KEY_UPPER);

            downNum = PlayerPrefs.GetInt(KEY_DOWN);

            glassNum = PlayerPrefs.GetInt(KEY_GLASS);

            EyeNum = PlayerPrefs.GetInt(KEY_Eye);

            shoeNum = PlayerPrefs.GetInt(KEY_SHOE);

            faceNum = PlayerPrefs.GetInt(KEY_FACE);



        }

        else if (UiManagerCharacterSelection.CharNo == 3)

        {

            hairNum = PlayerPrefs.GetInt("hairNum4");

            upperNum = PlayerPrefs.GetInt("upperNum4");

            downNum = PlayerPrefs.GetInt("downNum4");

            glassNum = PlayerPrefs.GetInt("glassNum4");

            EyeNum = PlayerPrefs.GetInt("EyeNum4");

            shoeNum = PlayerPrefs.GetInt("shoeNum4");

            faceNum = PlayerPrefs.GetInt("faceNum4");

        }

        else

        {

            hairNum = PlayerPrefs.GetInt("hairNum5");

            upperNum = PlayerPrefs.GetInt("upperNum5");

            downNum = PlayerPrefs.GetInt("downNum5");

            glassNum = PlayerPrefs.GetInt("glassNum5");

            EyeNum = PlayerPrefs.GetInt("EyeNum5");

            shoeNum = PlayerPrefs.GetInt("shoeNum5");

            faceNum = PlayerPrefs.GetInt("faceNum5");

        }

        InitDresses();



    }



    /// <summary>
    /// When writing, it picks the key set by the same CharNo test as LoadSavedDresses, so the
    /// values sent match the outfit loaded locally. It sends saved PlayerPrefs values rather than
    /// the live fields.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)

    {

        if (stream.isWriting)

        {

            if (UiManagerCharacterSelection.CharNo == 2)

            {

                stream.SendNext(PlayerPrefs.GetInt(KEY_HAIR));

                stream.SendNext(PlayerPrefs.GetInt(KEY_UPPER));

                stream.SendNext(PlayerPrefs.GetInt(KEY_DOWN));

                stream.SendNext(PlayerPrefs.GetInt(KEY_GLASS));

                stream.SendNext(PlayerPrefs.GetInt(KEY_Eye));

                stream.SendNext(PlayerPrefs.GetInt(KEY_SHOE));

                stream.SendNext(PlayerPrefs.GetInt(KEY_FACE));

            }

            else if (UiManagerCharacterSelection.CharNo == 3)

            {

                stream.SendNext(PlayerPrefs.GetInt("hairNum4"));

                stream.SendNext(PlayerPrefs.GetInt("upperNum4"));

                stream.SendNext(PlayerPrefs.GetInt("downNum4"));

                stream.SendNext(PlayerPrefs.GetInt("glassNum4"));

                stream.SendNext(PlayerPrefs.GetInt("EyeNum4"));

                stream.SendNext(PlayerPrefs.GetInt("shoeNum4"));

                stream.SendNext(PlayerPrefs.GetInt("faceNum4"));

            }

            else

            {

                stream.SendNext(PlayerPrefs.GetInt("hairNum5"));

                stream.SendNext(PlayerPrefs.GetInt("upperNum5"));

                stream.SendNext(PlayerPrefs.GetInt("downNum5"));

                stream.SendNext(PlayerPrefs.GetInt("glassNum5"));

                stream.SendNext(PlayerPrefs.GetInt("EyeNum5"));

                stream.SendNext(PlayerPrefs.GetInt("shoeNum5"));

                stream.SendNext(PlayerPrefs.GetInt("faceNum5"));



            }

        }

        else

        {
            
            Debug.Log("IS Writing On Server");

            // Reads happen in the writer's order: hair, upper, down, glass, eye, shoe, face. Seven
            // ints are expected.
            hairNum = (int)stream.ReceiveNext();

            upperNum = (int)stream.ReceiveNext();

            downNum = (int)stream.ReceiveNext();

            glassNum = (int)stream.ReceiveNext();

            EyeNum = (int)stream.ReceiveNext();

            shoeNum = (int)stream.ReceiveNext();

            faceNum = (int)stream.ReceiveNext();

            // GetComponent returns the first CharacterCustumeGirl1 on this GameObject. That is
            // this instance when only one is attached. ShowDress's range checks then apply to the
            // received indices.
            GetComponent<CharacterCustumeGirl1>().InitDresses();

        }

    }

}
