/*
 * Tracks a water amount that refills while the can sits inside a trigger carrying a WateringHole
 * component, and drains as spawned WaterUnit drops while the spout is tilted. Each frame, Update
 * recomputes the tilt and the interval between drops, then starts or stops spraying. Filling and
 * spraying each run as a coroutine guarded by a flag: the start methods return early if their flag
 * is already set, and the stop methods stop the coroutine and clear the flag. Both coroutines
 * change currentWaterAmount_ and clamp it to the range 0 to maximumWaterAmount_.
 */
using System.Collections;
using UnityEngine;

public class WateringCan : MonoBehaviour
{
    #region Fields
    [Header("Fill Settings")]
    [SerializeField]
    private bool currentlyFillingWater_ = false;
    [SerializeField]
    private float maximumWaterAmount_;
    [SerializeField]
    private float fillRate_ = 1f;
    [SerializeField]
    private float currentWaterAmount_;

    /// <summary>
    /// Handle of the running fill coroutine, kept so that leaving the trigger can stop it.
    /// </summary>
    private Coroutine fillWaterCoroutine_;

    [Header("Spray Settings")]
    [SerializeField]
    private bool currentlySprayingWater_ = false;
    [SerializeField]
    private float sprayForce_ = 0.1f;
    [SerializeField]
    private float sprayRate_;
    [SerializeField]
    private float sprayFactor_ = 0.1f;
    [SerializeField]
    private float sprayRateMinClamp = 0.15f;
    [SerializeField]
    private float sprayRateMaxClamp = 0.25f;
    [SerializeField]
    private float waterPerUnit_ = 0.1f;
    [SerializeField]
    private WaterUnit waterUnitPrefab_;
    [SerializeField]
    private Transform waterSpout_;

    private Coroutine sprayWaterCoroutine_;

    /// <summary>
    /// Dot product of world forward and the spout's forward, ranging from -1 to 1. A negative value
    /// means the can is pouring.
    /// </summary>
    [SerializeField]
    private float tiltValue_;
    #endregion

    #region Methods
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The tilt is refreshed first so that the spray decision below uses this frame's
        // orientation.
        UpdateTiltValue();
        CheckIfTilting();
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<WateringHole>() != null)
        {
            StartFillingWater();
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<WateringHole>() != null)
        {
            StopFillingWater();
        }
    }


    /// <summary>
    /// This runs every frame. The flags make repeated start or stop calls no-ops, so no extra
    /// coroutines pile up.
    /// </summary>
    private bool CheckIfTilting()
    {
        if (tiltValue_ < 0)
        {
            StartSprayingWater();
        }
        else
        {
            StopSprayingWater();
        }
        return tiltValue_ < 0;
    }

    private void UpdateTiltValue()
    {
        tiltValue_ = Vector3.Dot(Vector3.forward, waterSpout_.transform.forward);
        // Example: with sprayFactor_ 0.1 and tilt -0.5, the result is 1 - 0.05 = 0.95, which is
        // clamped down to 0.25 seconds between drops.
        sprayRate_ = Mathf.Clamp(1 - sprayFactor_ * Mathf.Abs(tiltValue_), sprayRateMinClamp, sprayRateMaxClamp);
    }

    #region Refilling
    private void StartFillingWater()
    {
        if (currentlyFillingWater_)
        {
            return;
        }

        if (fillWaterCoroutine_ != null)
        {
            StopCoroutine(fillWaterCoroutine_);
        }
        fillWaterCoroutine_ = StartCoroutine(FillWaterRoutine());
        currentlyFillingWater_ = true;
    }
    private void StopFillingWater()
    {
        if (!currentlyFillingWater_)
        {
            return;
        }

        if (fillWaterCoroutine_ != null)
        {
            StopCoroutine(fillWaterCoroutine_);
        }
        currentlyFillingWater_ = false;
    }
    IEnumerator FillWaterRoutine()
    {
        // fillRate_ serves as both the amount added per step and the wait in seconds. With a
        // maximum of 10 and a rate of 1, the can fills in ten steps.
        while (currentWaterAmount_ < maximumWaterAmount_)
        {
            currentWaterAmount_ += fillRate_;
            currentWaterAmount_ = Mathf.Clamp(currentWaterAmount_, 0, maximumWaterAmount_);
            FillWaterVisual();

            yield return new WaitForSeconds(fillRate_);
        }
        // Clears the flag once the can is full, so that a later trigger entry can start filling
        // again.
        StopFillingWater();
    }
    private void FillWaterVisual()
    {

    }
    #endregion

    #region Spraying
    private void StartSprayingWater()
    {
        // An empty can never starts spraying, however far it is tilted.
        if(currentWaterAmount_ <= 0)
        {
            StopSprayingWater();
            return;
        }

        if (currentlySprayingWater_)
        {
            return;
        }

        if (sprayWaterCoroutine_ != null)
        {
            StopCoroutine(sprayWaterCoroutine_);
        }
        sprayWaterCoroutine_ = StartCoroutine(SprayWaterRoutine());
        currentlySprayingWater_ = true;
    }
    private void StopSprayingWater()
    {
        if (!currentlySprayingWater_)
        {
            return;
        }

        if (sprayWaterCoroutine_ != null)
        {
            StopCoroutine(sprayWaterCoroutine_);
        }
        currentlySprayingWater_ = false;
    }
    IEnumerator SprayWaterRoutine()
    {
        // Example: with 0.25 left and waterPerUnit_ at 0.1, the drops carry 0.1, 0.1 and then
        // 0.05, after which the loop ends.
        while (currentWaterAmount_ > 0f)
        {
            // The last drop carries only what is left.
            float waterInDrop = Mathf.Clamp(waterPerUnit_, 0, currentWaterAmount_);
            currentWaterAmount_ -= waterInDrop;
            currentWaterAmount_ = Mathf.Clamp(currentWaterAmount_, 0, maximumWaterAmount_);
            EmitWaterUnit(waterInDrop);

            EmitWaterVisual();

            // sprayRate_ is read on every pass, so tilting the can further while it is spraying
            // changes the interval.
            yield return new WaitForSeconds(sprayRate_);
        }
        StopSprayingWater();
    }
    /// <summary>
    /// Spawns a drop at the spout and pushes it along the spout's up axis. The prefab must carry a
    /// Rigidbody for the force to be applied.
    /// </summary>
    private void EmitWaterUnit(float waterValue)
    {
        WaterUnit newWater = Instantiate(waterUnitPrefab_);
        newWater.transform.position = waterSpout_.transform.position;
        newWater.SetWaterContained(waterValue);
        newWater.GetComponent<Rigidbody>().AddForce(waterSpout_.transform.up * sprayForce_);
    }
    private void EmitWaterVisual()
    {

    }
    #endregion
    #endregion
}
