/*
 * A water blob carrying an amount that Seed passes to its plant on contact. It destroys itself two
 * seconds after Start.
 */
using UnityEngine;

public class WaterUnit : MonoBehaviour
{
    [SerializeField]
    private float waterContained_;

    public float waterContained => waterContained_;

    void Start()
    {
        Invoke("DestroySelf", 2);
    }

    private void DestroySelf()
    {
        Destroy(gameObject);    
    }

    public void SetWaterContained(float val)
    {
        waterContained_ = val;
    }
}
