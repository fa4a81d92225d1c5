/*
 * Turns the object each frame so that its forward axis points away from the main camera.
 */
using UnityEngine;

public class LookAtPlayer : MonoBehaviour
{
    
    void Update()
    {
        if (Camera.main != null)
        {
            transform.forward = transform.position - Camera.main.transform.position;
        }
    }
}
