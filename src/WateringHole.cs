using UnityEngine;

/// <summary>
/// Only its presence is checked by WateringCan triggers.
/// </summary>
public class WateringHole : MonoBehaviour
{
    #region Methods
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    #endregion
}
