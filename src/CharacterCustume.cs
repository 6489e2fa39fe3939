/*
 * Dresses a networked character by showing one child object per clothing group. Awake seeds
 * first-run defaults in PlayerPrefs and finds the group transforms. Start collects each group's
 * children into a list, then LoadSavedDresses reads the indices back and InitDresses shows them.
 * ChangeData sets an index from a shop slot number and redraws that group. The Photon serializer
 * sends the saved indices from the owner and applies received ones on other clients.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCustume : Photon.MonoBehaviour, IPunObservable
{

    Transform hairGroup;
    Transform upbodyGroup;
    Transform downGroup;
    Transform glassGroup;
    Transform eyesGroup;
    Transform shoeGroup;

    /// <summary>
    /// Each list holds one group's children in transform order, so an index is a child position.
    /// The glasses list also has a leading null.
    /// </summary>
    List<GameObject> arrHairs = new List<GameObject>();
    List<GameObject> arrUpbodies = new List<GameObject>();
    List<GameObject> arrDownbodies = new List<GameObject>();
    List<GameObject> arrGlassies = new List<GameObject>();
    List<GameObject> arrEyes = new List<GameObject>();
    List<GameObject> arrshoes = new List<GameObject>();

    int hairNum;
    int upperNum;
    int downNum;
    int glassNum;
    int EyeNum;
    int shoeNum;
    int faceNum;

    public Material matFace;
    public Texture2D[] FaceTexture;
    public TextMesh txtPlayerName;

    /// <summary>
    /// PlayerPrefs keys shared by SaveCurrentDresses, LoadSavedDresses and the Photon serializer.
    /// </summary>
    string KEY_HAIR = "hairNum";
    string KEY_UPPER = "upperNum";
    string KEY_DOWN = "downNum";
    string KEY_GLASS = "glassNum";
    string KEY_Eye = "EyeNum";
    string KEY_SHOE = "shoeNum";
    string KEY_FACE = "faceNum";

    void Awake()
    {
        // This runs once per device. It saves the defaults and sets the flag key, so later runs
        // load whatever was last saved. faceNum is still its default of 0 here.
        if (!PlayerPrefs.HasKey("_isFirstChar1"))
        {
            hairNum = 9;
            upperNum = 0;
            downNum = 2;
            glassNum = 0;
            EyeNum = 0;
            shoeNum = 2;
            SaveCurrentDresses();
            PlayerPrefs.SetInt("_isFirstChar1", 2);
        }
        // The lookups happen in Awake so that Start can fill the lists. Transform.Find returns
        // null for a missing child name.
        hairGroup = transform.Find("hairGroup");
        upbodyGroup = transform.Find("upbodyGroup");
        downGroup = transform.Find("downBodyGroup");
        glassGroup = transform.Find("glassGroup");
        eyesGroup = transform.Find("eyesGroup");
        shoeGroup = transform.Find("shoeGroup");
    }

    // Use this for initialization
    void Start()
    {
        MakeDress(hairGroup, arrHairs);
        MakeDress(upbodyGroup, arrUpbodies);
        MakeDress(downGroup, arrDownbodies);
        MakeDress(eyesGroup, arrEyes);
        MakeDress(shoeGroup, arrshoes);
        // The null at index 0 stands for no glasses, so glassNum 0 hides every glasses object and
        // glassNum 1 shows the first child.
        arrGlassies.Add(null);
        MakeDress(glassGroup, arrGlassies);

        LoadSavedDresses();
    }

    public void InitDresses()
    {
        ShowDress(arrHairs, hairNum);
        ShowDress(arrUpbodies, upperNum);
        ShowDress(arrDownbodies, downNum);
        ShowDress(arrGlassies, glassNum);
        ShowDress(arrEyes, EyeNum);
        ShowDress(arrshoes, shoeNum);
        // An out-of-range face index leaves the material's current texture in place.
        if (faceNum >= 0 && faceNum < FaceTexture.Length)
        {
            matFace.mainTexture = FaceTexture[faceNum];
        }
    }

    //샵사용을 위한 외모변경 인터페이스 1.2.1017.2103
    public void ChangeData(int objNo, int dataNo)
    {
        // Slots 0 to 5 set an index and redraw through ChangeDress. Slot 6 sets the face texture
        // directly, and other slot numbers do nothing. The new values are not saved here.
        switch (objNo)
        {
            case 0:
                hairNum = dataNo;
                ChangeDress(DressKind1.hair);
                break;
            case 1:
                upperNum = dataNo;
                ChangeDress(DressKind1.upbody);
                break;
            case 2:
                downNum = dataNo;
                ChangeDress(DressKind1.downbody);
                break;
            case 3:
                glassNum = dataNo;
                ChangeDress(DressKind1.glass);
                break;
            case 4:
                shoeNum = dataNo;
                ChangeDress(DressKind1.shoe);
                break;
            case 5:
                EyeNum = dataNo;
                ChangeDress(DressKind1.eyes);
                break;
            case 6:
                faceNum = dataNo;
                if (faceNum >= 0 && faceNum < FaceTexture.Length)
                {
                    matFace.mainTexture = FaceTexture[faceNum];
                }
                break;
            default:
                break;
        }
    }

    //Dress들을 등록한다.
    void MakeDress(Transform dressGroup, List<GameObject> dressList)
    {
        foreach (Transform obj in dressGroup)
        {
            dressList.Add(obj.gameObject);
            // Every dress starts hidden until ShowDress picks one.
            obj.gameObject.SetActive(false);
        }
        
    }

    //Dress를 표시한다.
    void ShowDress(List<GameObject> dressList, int dressNumber)
    {
        for (int i = 0; i < dressList.Count; i++)
        {
            if(dressList[i] != null)
            {
                dressList[i].SetActive(false);
            }
            
        }

        // An index outside the list, or the null glasses entry, leaves the whole group hidden.
        // With four hair objects, hairNum 5 shows none.
        if(dressNumber >= 0 && dressNumber < dressList.Count && dressList[dressNumber] != null)
        {
            dressList[dressNumber].SetActive(true);
        }
       
    }

    //Dress를 변화시킨다.
    public void ChangeDress(DressKind1 dKind, bool isBackward = false)
    {

        switch (dKind)
        {
            case DressKind1.hair:
                ChangeNextDress(arrHairs, ref hairNum, isBackward);
                break;
            case DressKind1.upbody:
                ChangeNextDress(arrUpbodies, ref upperNum, isBackward);
                break;
            case DressKind1.downbody:
                ChangeNextDress(arrDownbodies, ref downNum, isBackward);
                break;
            case DressKind1.glass:
                ChangeNextDress(arrGlassies, ref glassNum, isBackward);
                break;
            case DressKind1.eyes:
                ChangeNextDress(arrEyes, ref EyeNum, isBackward);
                break;
            case DressKind1.shoe:
                ChangeNextDress(arrshoes, ref shoeNum, isBackward);
                break;
        }
    }

    void ChangeNextDress(List<GameObject> dressList, ref int dressNum, bool isBackward = false)
    {
        // The stored index is shown again as it is, and isBackward does not change it.
        ShowDress(dressList, dressNum);
    }

    //Dress의 현재 이름을 얻는다.
    public string GetCurrentDressName(DressKind dKind)
    {
        // Unlike ShowDress, this uses the indices without a range check, so they must fall within
        // each list. An empty glasses slot reports "empty".
        string retName = string.Empty;
        switch (dKind)
        {
            case DressKind.hair:
                retName = arrHairs[hairNum].name;
                break;
            case DressKind.upbody:
                retName = arrUpbodies[upperNum].name;
                break;
            case DressKind.downbody:
                retName = arrDownbodies[downNum].name;
                break;
            case DressKind.eyes:
                retName = arrEyes[EyeNum].name;
                break;
            case DressKind.shoe:
                retName = arrshoes[shoeNum].name;
                break;
            case DressKind.glass:
                retName = ( arrGlassies[glassNum] != null ? arrGlassies[glassNum].name : "empty" );
                break;
        }

        return retName;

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
        // PlayerPrefs.GetInt returns 0 for a missing key, so an unsaved group falls back to its
        // first entry, which for glasses means none.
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
        // The owner writes seven ints and receivers read them in the same order, so both sides
        // must change together. The written values come from PlayerPrefs, so changes made by
        // ChangeData are not sent until they are saved.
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

            // Received indices are shown at once but are not saved on the receiving side.
            InitDresses();
        }
    }

}
