/*
 * Tags a scene object with a box id, which defaults to 0.
 */
using UnityEngine;

public class MysteryBoxController : MonoBehaviour
{
    public int boxId = 0;
}
