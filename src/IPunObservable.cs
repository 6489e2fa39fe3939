/*
 * Declares the single callback through which a component observed by a PhotonView writes its state
 * on the controlling client and reads it back on remote clients, using PUN's PhotonStream and
 * PhotonMessageInfo.
 */
using UnityEngine;

/// <summary>
/// One method handles both directions, so the writing and reading branches must stay in step.
/// Values come back through ReceiveNext in the order SendNext wrote them, and each is cast to the
/// type that was written, as the example does with a Vector3 followed by a Quaternion. Adding a
/// value to one branch and not the other shifts every later read.
/// </summary>
public interface IPunObservable
{
    /// <summary>
    ///     Called by PUN several times per second, so that your script can write and read synchronization data for the PhotonView.
    /// </summary>
    /// <remarks>
    /// This method will be called in scripts that are assigned as Observed component of a PhotonView.<br/>
    /// PhotonNetwork.SerializationRate affects how often this method is called.<br/>
    /// PhotonNetwork.sendInterval affects how often packages are sent by this client.<br/>
    ///
    /// Implementing this method, you can customize which data a PhotonView regularly synchronizes.
    /// Your code defines what is being sent (content) and how your data is used by receiving clients.
    ///
    ///
    /// Unlike other callbacks, <i>OnPhotonSerializeView only gets called when it is assigned
    /// to a PhotonView</i> as PhotonView.observed script.
    ///
    ///
    /// To make use of this method, the PhotonStream is essential. It will be in "writing" mode" on the client that
    /// controls a PhotonView (PhotonStream.isWriting == true) and in "reading mode" on the remote clients that
    /// just receive that the the controlling client sends.
    ///
    /// If you skip writing any value into the stream, PUN will skip the update. Used carefully, this can
    /// conserve bandwidth and messages (which have a limit per room/second).
    ///
    ///
    /// Note that OnPhotonSerializeView is not called on remote clients when the sender does not send
    /// any update. This can't be used as "x-times per second Update()".
    /// </remarks>
    /// <example>
    /// public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    /// {
    ///     Vector3 pos = transform.localPosition;
    ///     Quaternion rot = transform.localRotation;
    ///     if (stream.isWriting == true)
    ///     {
    ///         // We own this player: send the others our data
    ///         stream.SendNext(pos);
    ///         stream.SendNext(rot);
    ///     }
    ///     else
    ///     {
    ///         // Network player, receive data
    ///         this.correctPlayerPos = (Vector3)stream.ReceiveNext();
    ///         this.correctPlayerRot = (Quaternion)stream.ReceiveNext();
    ///     }
    /// }
    /// </example>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
