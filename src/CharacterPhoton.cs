/*
 * Networked character component. The locally owned instance registers itself with the GameManager
 * singleton as both player and capsuleCharacter. Serialization and the player connect and
 * disconnect callbacks only write log lines.
 */
using UnityEngine;
using Mapbox.Unity.Utilities;

public class CharacterPhoton : Photon.MonoBehaviour
{
    public Vector3 realPosition;
    public Quaternion realRotation;

    void Start()
    {
        if (photonView.isMine)
        {
            Singleton<GameManager>.Instance.player = this.gameObject;
            Singleton<GameManager>.Instance.capsuleCharacter = this.gameObject;
        }
    }

    void Update()
    {

        if (photonView.isMine && PhotonNetwork.connected)
        {

        }
    }

    /// <summary>
    /// Nothing is written to or read from the stream in either direction; both branches only log
    /// the local player's ID.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        Debug.Log("Player Name:" + PhotonNetwork.player.name);
        Debug.Log("Player ID:" + PhotonNetwork.player.ID);

        if (stream.isWriting)
        {
            Debug.Log("Character Pos Send" + transform.position);
            Debug.Log("CHARACTER PLAYER ID" + PhotonNetwork.player.ID);
        }

        else
        {
            Debug.Log("CHARACTER PLAYER ID" + PhotonNetwork.player.ID);
        }
    }

    #region Photon Callback Methods

    /// <summary>
    /// Photon callbacks that log the name of the player who joins or leaves.
    /// </summary>
    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        Debug.Log("Player Connected " + player.name);
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        Debug.Log("Player Disconnected " + player.name);
        Debug.Log("Player id " + PhotonNetwork.playerName);

        Debug.Log("Player ID" + PhotonNetwork.player.ID);
    }
  
    #endregion
}
