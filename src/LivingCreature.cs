/*
 * A creature that appears at a random point on the navmesh and wanders it, draining oxygen from
 * ResourcesCenter on every tick. Update runs its walk cycle: when the agent has no path, a walking
 * creature goes idle and a countdown runs until it walks to a new random navmesh point. Grabbing
 * it turns the navmesh agent off. Releasing it makes its collider solid, and landing on the object
 * named "Ground Plane" while not held turns the agent back on and makes the collider a trigger
 * again. Die shrinks the model and then destroys the object.
 */
using UnityEngine;
using UnityEngine.AI;
using VRTK;

public class LivingCreature : CynotorMonoBehaviour
{
    public Animator animator_;
    public bool isWalking;
    public float rotationSpeed = 1f;
    public float movementSpeed = 1f;
    public float walkingCounter = 5f;
    public NavMeshAgent navMeshAgent_;
    public VRTK_InteractableObject interactableObj;
    public GameObject model;
    public BoxCollider collider_;

    [SerializeField]
    private int amountOfLifeEnergyTheyBreath = 1;

    public bool isGrabbed;
    public bool hasPath;
    public float distToDest;

    private void Start()
    {
        interactableObj.InteractableObjectGrabbed += OnObjectGrabbed;
        interactableObj.InteractableObjectUngrabbed += OnObjectReleased;

        // It starts at zero scale so that Spawn can grow it to full size over half a second.
        model.transform.localScale = Vector3.zero;
        transform.position = GetRandomLocation();

        Spawn();
    }

    private void Spawn()
    {
        LeanTween.scale (model, Vector3.one, 0.5f).setEaseOutCubic ();
    }

    private void OnObjectGrabbed(object sender, InteractableObjectEventArgs e)
    {
        navMeshAgent_.enabled = false;
        isGrabbed = true;
    }

    private void OnObjectReleased(object sender, InteractableObjectEventArgs e)
    {
        isGrabbed = false;
        collider_.isTrigger = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The agent is only off after a grab, so this runs once a released creature lands, not
        // while it is still held.
        if (collision.collider.gameObject.name == "Ground Plane" && !isGrabbed && !navMeshAgent_.enabled)
        {
            navMeshAgent_.enabled = true;
            collider_.isTrigger = true;
        }
    }

    public Vector3 destination = Vector3.zero;

    void Update()
    {
        // While the creature is held or falling, the walk cycle pauses and the idle countdown
        // stops.
        if (!navMeshAgent_.enabled)
        {
            return;
        }

        distToDest = Vector3.Distance(transform.position, destination);
        hasPath = navMeshAgent_.hasPath;
        if (!navMeshAgent_.hasPath)
        {
            if (isWalking)
            {
                StopWalking();
            }

            // This counts idle time: 5 seconds at first, and after each walk StopWalking resets it
            // to a value from 3 to 5.
            walkingCounter -= Time.deltaTime;
            if(walkingCounter < 0)
            {
                StartWalking();
            }
        }
    }

    public void Die()
    {
        interactableObj.isGrabbable = false;
        // It is made ungrabbable first, so it can't be picked up during the half-second shrink
        // before it is destroyed.
        LeanTween.scale(model, Vector3.zero, 0.5f).setEaseOutCubic().setOnComplete(() =>
        {
            Destroy(gameObject);
        }
        );
    }

    void StartWalking()
    {
        if (isWalking)
        {
            return;
        }

        isWalking = true;
        animator_.SetTrigger("walk");

        SetDest();
    }

    void SetDest()
    {
        var hit = new NavMeshHit();
        NavMesh.SamplePosition(Random.insideUnitSphere * 1f + transform.position, out hit, 1, 1);

        if (navMeshAgent_.enabled)
        {
            navMeshAgent_.SetDestination(GetRandomLocation());
            // The destination is cached so that Update can report distToDest.
            this.destination = navMeshAgent_.destination;
        }
    }

    Vector3 GetRandomLocation()
    {
        var t = NavMesh.CalculateTriangulation();

        // first is the start of one whole navmesh triangle, any of them; picks a point inside it
        // by two lerps.
        int first = Random.Range(0, t.indices.Length / 3) * 3;
        Vector3 point = Vector3.Lerp(t.vertices[t.indices[first]], t.vertices[t.indices[first + 1]], Random.value);
        Vector3 randomPoint = Vector3.Lerp(point, t.vertices[t.indices[first + 2]], Random.value);

        return randomPoint;
    }

    void StopWalking()
    {
        if (!isWalking)
        {
            return;
        }

        isWalking = false;
        animator_.SetTrigger("idle");
        walkingCounter = Random.Range(3f, 5f);
    }

    protected override void OnTick()
    {
        // Each tick subtracts the breath amount. With the default of 1 and TickCounter's default
        // 3-second interval, that is 1 oxygen every 3 seconds per creature.
        resourcesCenter.AddOxygen(-amountOfLifeEnergyTheyBreath);
    }
}
