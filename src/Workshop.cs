/*
 * Test behaviour: at start it turns Character to 180 degrees about y and logs its earlier angles.
 * Each frame, a left click pushes Cube forward along z, and a right click raycasts from the mouse
 * and logs a hit.
 */
using UnityEngine;

public class Workshop : MonoBehaviour {

    public Rigidbody Cube;
    public GameObject Character;
    
    // Use this for initialization
    void Start () {
        
        Vector3 previousAngles =  Character.transform.localEulerAngles;
        Character.transform.localEulerAngles = new Vector3(0, 180, 0);
        Debug.Log(previousAngles.ToString());
    }
    
    // Update is called once per frame
    void Update () {

        if (Input.GetMouseButtonDown(0))
        {
            Cube.AddForce(new Vector3(0, 0, 1000));
        }
        else if (Input.GetMouseButtonDown(1))
        {
            RaycastHit targetObject;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            bool isCollider = Physics.Raycast(ray, out targetObject);

            if (isCollider)
            {
                Debug.Log("Hello you click something");
            }

        }

    }

 

}
