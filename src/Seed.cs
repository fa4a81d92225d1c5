/*
 * A floating seed that grows in on spawn, then drifts upward and spins while nobody holds it. When
 * its despawn timer runs out, it shrinks and destroys itself. Holding the seed, or having planted
 * it, keeps resetting the timer. While the seed is held, touching the trigger named "Ground Plane"
 * activates the placement checker, which projects itself down onto the ground. On release, the
 * checker is retracted. If the seed is on the ground and the checker approves, the seed snaps to
 * the projected point, becomes ungrabbable, and spawns a plant there. Water units that touch the
 * seed then feed that plant while it lives.
 */
using UnityEngine;
using VRTK;

public class Seed : MonoBehaviour
{
    [SerializeField] private PlantController plantPrefab_;
    [SerializeField] private SeedPlacementChecker placementChecker_;
    [SerializeField] private bool hitGround_;
    [SerializeField] private VRTK_InteractableObject interactableObject_;

    private bool isGrabbed_;
    
    private SeedState seedState_ = SeedState.NotPlanted;

    [SerializeField] private float upwardMovementFactor_ = 0.1f;
    [SerializeField] private float rotationFactor = 0.1f;
    private PlantController plant_;

    [SerializeField]
    private float initDespawnTimer = 10f;

    [SerializeField]
    private GameObject seedVisual_;

    [SerializeField]
    private float rotationRandom;

    private Vector3 initScale_;

    [SerializeField]
    private float despawnTimer;

    private void Start()
    {
        seedVisual_.transform.rotation = Random.rotation;

        // The target scale is a random 0.75 to 1.25 times the authored scale. It is stored before
        // the visual is zeroed so that Spawn can tween up to it.
        initScale_ = seedVisual_.transform.localScale * Random.Range(0.75f, 1.25f);
        seedVisual_.transform.localScale = Vector3.zero;
        Spawn();

        // Each seed drifts and spins slightly differently, with spin increased by 0 to 0.2 and
        // rise by 0 to 0.05.
        rotationFactor += 0.2f * Random.Range(0f, 1f);
        upwardMovementFactor_ += 0.05f * Random.Range(0f, 1f);
        interactableObject_.InteractableObjectGrabbed += OnObjectGrabbed;
        interactableObject_.InteractableObjectUngrabbed += OnObjectReleased;
    }

    private void Update()
    {
        // The countdown runs only while the seed is free and unplanted. Otherwise it is held at
        // its starting value.
        if(!isGrabbed_ && seedState_ != SeedState.Planted)
        {
            SpinInAir();
            despawnTimer -= Time.deltaTime;
            if(despawnTimer < 0)
            {
                Despawn();
            }
        }
        else
        {
            despawnTimer = initDespawnTimer;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.name == "Ground Plane")
        {
            // The checker is projected only if the seed is held, but hitGround_ is set either way.
            ProjectPlacementChecker();
            hitGround_ = true;
        }

        WaterUnit waterUnit = other.GetComponent<WaterUnit>();
        if(waterUnit != null)
        {
            DrinkWater(waterUnit);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "Ground Plane")
        {
            RetractPlacementChecker();
            hitGround_ = false;
        }
    }

    private void OnObjectGrabbed(object sender, InteractableObjectEventArgs e)
    {
        isGrabbed_ = true;
    }

    private void OnObjectReleased(object sender, InteractableObjectEventArgs e)
    {
        isGrabbed_ = false;
        // Retracting resets only the checker's position. It keeps its last projected point and
        // state, which CheckIfPlantable then reads.
        RetractPlacementChecker();
        CheckIfPlantable();
    }

    private void Spawn()
    {
        despawnTimer = initDespawnTimer;
        LeanTween.scale (seedVisual_, initScale_, 0.5f).setEaseOutCubic ();
    }

    private void Despawn()
    {
        interactableObject_.isGrabbable = false;
        LeanTween.scale(seedVisual_, Vector3.zero, 0.5f).setEaseOutCubic().setOnComplete(() =>
        {
            Destroy(gameObject);
        }
        );
    }

    private void SpinInAir()
    {
        transform.position += Vector3.up * upwardMovementFactor_ * Time.deltaTime;

        // Spin is applied in degrees per second around the vertical axis.
        float rotation = rotationFactor * Time.deltaTime;
        transform.localEulerAngles = new Vector3
            (
            transform.localEulerAngles.x,
            transform.localEulerAngles.y + rotation, 
            transform.localEulerAngles.z
            );
    }

    private void ProjectPlacementChecker()
    {
        if (!isGrabbed_)
        {
            return;
        }
        placementChecker_.ActivateChecker();
    }

    private void RetractPlacementChecker()
    {
        placementChecker_.DeactivateChecker();
    }

    private void CheckIfPlantable()
    {
        if (hitGround_ && placementChecker_.checkerState == CheckerState.approve)
        {
            PlantSeed();
        }
    }

    private void PlantSeed()
    {
        transform.position = placementChecker_.projectedPosition;
        seedState_ = SeedState.Planted;
        interactableObject_.isGrabbable = false;
        SpawnPlant(transform.position);
    }

    private void SpawnPlant(Vector3 pos)
    {
        plant_ = Instantiate(plantPrefab_);
        plant_.transform.position = pos;
    }

    private void DrinkWater(WaterUnit waterUnit)
    {
        // plant_ stays null until planting, so water that touches an unplanted seed does nothing.
        if(plant_ != null && plant_.IsAlive)
        {
            plant_.AddWater(waterUnit.waterContained);
        }
    }
}
