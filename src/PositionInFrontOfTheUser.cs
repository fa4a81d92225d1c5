/*
 * Each frame, puts the object 0.6 units ahead of the main camera along its view direction.
 */
using UnityEngine;

public class PositionInFrontOfTheUser : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        Camera camera = Camera.main;
        if (camera != null)
        {
            transform.position = camera.transform.position + camera.transform.forward.normalized * 0.6f;           
        }
    }
}
