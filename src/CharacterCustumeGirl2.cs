/*
 * Manages a third character's outfit the same way. Six named child groups become item lists, one
 * item per list is shown, and a face texture is chosen by index. State is saved in PlayerPrefs
 * under keys ending in 4. Awake seeds defaults on first launch, and Start builds the lists before
 * loading and applying saved values. Over Photon, the owner sends its saved values in a fixed
 * seven-int order and receivers apply them.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.SceneManagement;



public class CharacterCustumeGirl2 : Photon.MonoBehaviour, IPunObservable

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
    /// These keys ending in 4 are also read by CharacterCustumeGirl1 when CharNo is 3, so renaming
    /// them changes what that class loads and sends.
    /// </summary>
    private string KEY_HAIR = "hairNum4";

    private string KEY_UPPER = "upperNum4";

    private string KEY_DOWN = "downNum4";

    private string KEY_GLASS = "glassNum4";

    private string KEY_Eye = "EyeNum4";

    private string KEY_SHOE = "shoeNum4";

    private string KEY_FACE = "faceNum4";





    private List<GameObject> arrHairs = new List<GameObject>();

    private List<GameObject> arrUpbodies = new List<GameObject>();

    private List<GameObject> arrDownbodies = new List<GameObject>();

    private List<GameObject> arrGlassies = new List<GameObject>();

    private List<GameObject> arrEyes = new List<GameObject>();

    private List<GameObject> arrshoes = new List<GameObject>();



    private void Awake()

    {



        if (!PlayerPrefs.HasKey("_isFirstChar4"))

        {

            // These first-launch defaults assume large groups. upperNum 21 needs at least 22
            // children under upbodyGroup, and downNum 16 needs at least 17. With fewer, ShowDress
            // leaves that category hidden.
            hairNum = 4;

            upperNum = 21;

            downNum = 16;

            glassNum = 0;

            EyeNum = 2;

            shoeNum = 2;



            SaveCurrentDresses();

            // The flag is set after saving, so later launches skip the defaults and keep the
            // player's saved choices.
            PlayerPrefs.SetInt("_isFirstChar4", 4);

        }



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



        // A null at index 0 stands for no glasses. Glass children therefore start at index 1.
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

        // The face index is skipped if out of range, so the current texture stays in place.
        if (faceNum < 0 || faceNum >= FaceTexture.Length)
        {
            return;
        }



        matFace.mainTexture = FaceTexture[faceNum];



    }



    /// <summary>
    /// Numeric slots map to categories: 0 hair, 1 upper, 2 down, 3 glass, 4 shoe, 5 eye, 6 face.
    /// Other values are ignored, and nothing is persisted here.
    /// </summary>
    public void ChangeData(int objNo, int dataNo)

    {



        switch (objNo)

        {

            case 0: // hair

                hairNum = dataNo;

                ChangeDress(DressKind4.hair, false);

                break;

            case 1: // upper

                upperNum = dataNo;

                ChangeDress(DressKind4.upbody, false);

                break;

            case 2: // Down

                downNum = dataNo;

                ChangeDress(DressKind4.downbody, false);

                break;

            case 3: // glass

                glassNum = dataNo;

                ChangeDress(DressKind4.glass, false);

                break;

            case 4: // shoe

                shoeNum = dataNo;

                ChangeDress(DressKind4.shoe, false);

                break;

            case 5: // eye

                EyeNum = dataNo;

                ChangeDress(DressKind4.eyes, false);

                break;

            case 6: // face

                faceNum = dataNo;

                // This index is used without a bounds check, so dataNo must be within FaceTexture.
                matFace.mainTexture = FaceTexture[faceNum];

                break;

            default:

                break;

        }

    }



    private void MakeDress(Transform dressGroup, List<GameObject> dressList)

    {

        foreach (Transform tform in dressGroup)

        {

            dressList.Add(tform.gameObject);

            tform.gameObject.SetActive(false);

        }

    }



    /// <summary>
    /// Hides all non-null items, then shows the requested one only if it is in range and not null.
    /// Index -1 or an index past the end leaves that category hidden.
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



    public void ChangeDress(DressKind4 dKind, bool isBackward = false)

    {

        switch (dKind)

        {

            case DressKind4.hair:

                ChangeNextDress(arrHairs, ref hairNum, isBackward);

                break;



            case DressKind4.upbody:

                ChangeNextDress(arrUpbodies, ref upperNum, isBackward);



                break;



            case DressKind4.downbody:

                ChangeNextDress(arrDownbodies, ref downNum, isBackward);



                break;



            case DressKind4.glass:

                ChangeNextDress(arrGlassies, ref glassNum, isBackward);

                break;



            case DressKind4.eyes:

                ChangeNextDress(arrEyes, ref EyeNum, isBackward);

                break;



            case DressKind4.shoe:

                ChangeNextDress(arrshoes, ref shoeNum, isBackward);



                break;

        }

    }



    private void ChangeNextDress(List<GameObject> dressList, ref int dressNum, bool isBackward = false)

    {

        ShowDress(dressList, dressNum);

    }



    /// <summary>
    /// The index must be within the list, or this throws. The glass placeholder returns "empty".
    /// </summary>
    public string GetCurrentDressName(DressKind4 dKind)

    {

        string strName = string.Empty;

        switch (dKind)

        {

            case DressKind4.hair:

                strName = arrHairs[hairNum].name;

                break;



            case DressKind4.upbody:

                strName = arrUpbodies[upperNum].name;

                break;



            case DressKind4.downbody:

                strName = arrDownbodies[downNum].name;

                break;



            case DressKind4.eyes:

                strName = arrEyes[EyeNum].name;

                break;



            case DressKind4.shoe:

                strName = arrshoes[shoeNum].name;

                break;

            case DressKind4.glass:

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

        // The writer sends saved values, so only outfits already written by SaveCurrentDresses
        // reach other clients. The reader's seven ReceiveNext calls follow this order.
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
