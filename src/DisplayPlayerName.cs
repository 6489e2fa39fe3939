/*
 * Shows the saved login's first and last name on a TextMesh and syncs that text over Photon, so
 * remote copies display the owner's name.
 */
using UnityEngine;

public class DisplayPlayerName : MonoBehaviour
{
    
    public TextMesh txtPlayerName;

    // Use this for initialization
    void Start()
    {
        LoginResponse.LoginModel loginModel = Config.GetLoginData();
        Debug.Log("Login Data" + loginModel.response.data.first_name);
        txtPlayerName.text = loginModel.response.data.first_name + " " + loginModel.response.data.last_name;
        Debug.Log(txtPlayerName.text);
            
    }
    #region

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The writer sends one string and the reader takes one, so both sides must keep this
        // order.
        if (stream.isWriting)
        {
            stream.SendNext(txtPlayerName.text);
        }
        else
        {
            txtPlayerName.text = (string)stream.ReceiveNext();
        }
    }
    #endregion
}
