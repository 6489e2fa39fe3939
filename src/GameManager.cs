using UnityEngine;

/// <summary>
/// Holds the locally owned character, set by CharacterPhoton.
/// </summary>
public class GameManager : MonoBehaviour
{
    public GameObject player;
    public GameObject capsuleCharacter;
}
