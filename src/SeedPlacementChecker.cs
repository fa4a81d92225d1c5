/*
 * A marker that, while active, shows its renderer and each frame casts a ray straight down from
 * its parent onto the Ground layer, moving itself to the hit point and keeping that point as
 * projectedPosition. It tracks the other placement checkers whose triggers overlap it. Any overlap
 * turns the state to disapprove and shows the disapprove colour. No overlaps give approve and the
 * approve colour. Seed activates it while held near ground and reads its state and position on
 * release to decide whether to plant.
 */
using System.Collections.Generic;
using UnityEngine;

public class SeedPlacementChecker : MonoBehaviour
{
    /// <summary>
    /// The state keeps the enum's default until an overlapping checker first enters or leaves.
    /// </summary>
    private CheckerState checkerState_;
    private Color currentColor_;

    [SerializeField]
    private Renderer renderer_;
    private Material mat_;
    [SerializeField]
    private bool checkerActivated_;

    private LayerMask groundLayer_;

    private Vector3 projectedPosition_;

    [SerializeField]
    private List<SeedPlacementChecker> intersectingSeeds_ = new List<SeedPlacementChecker>();

    [SerializeField]
    private Color disapproveColor_ = Color.red;
    [SerializeField]
    private Color approveColor_ = Color.yellow;

    public CheckerState checkerState => checkerState_;
    public Vector3 projectedPosition => projectedPosition_;

    private void Start()
    {
        mat_ = renderer_.material;
        // The Ground layer's bit is the raycast layer mask.
        groundLayer_ = 1 << LayerMask.NameToLayer("Ground");

        // The marker starts with the approve colour, before any state has been computed.
        mat_.SetColor("_Color", approveColor_);
    }

    private void Update()
    {
        if(checkerActivated_)
        {
            // The ray is 100 units long and ignores triggers, so seed and checker trigger
            // colliders don't block it. On a miss, the last projected point is kept.
            if(Physics.Raycast(transform.parent.position, Vector3.down, out RaycastHit hit, 100f, groundLayer_, QueryTriggerInteraction.Ignore))
            {
                projectedPosition_ = hit.point;
                transform.position = projectedPosition_;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        SeedPlacementChecker seedChecker = other.GetComponent<SeedPlacementChecker>();
        if(seedChecker != null)
        {
            AddIntersectingPlacementChecker(seedChecker);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        SeedPlacementChecker seedChecker = other.GetComponent<SeedPlacementChecker>();
        if (seedChecker != null)
        {
            RemoveIntersectingPlacementChecker(seedChecker);
        }
    }

    public void ActivateChecker()
    {
        if (checkerActivated_)
        {
            return;
        }
        checkerActivated_ = true;
        renderer_.enabled = true;
    }

    public void DeactivateChecker()
    {
        if (!checkerActivated_)
        {
            return;
        }
        checkerActivated_ = false;
        renderer_.enabled = false;
        // Deactivating snaps the marker back to its parent's origin, but projectedPosition_ is
        // left as it was.
        transform.localPosition = Vector3.zero;
    }

    private void AddIntersectingPlacementChecker(SeedPlacementChecker placementChecker)
    {
        // The membership check keeps each overlapping checker in the list once, so the count
        // matches distinct overlaps.
        if(!intersectingSeeds_.Contains(placementChecker))
        {
            intersectingSeeds_.Add(placementChecker);
            RefreshCheckerState();
        }
    }

    private void RemoveIntersectingPlacementChecker(SeedPlacementChecker placementChecker)
    {
        if (intersectingSeeds_.Contains(placementChecker))
        {
            intersectingSeeds_.Remove(placementChecker);
            RefreshCheckerState();
        }
    }

    private void RefreshCheckerState()
    {
        if (intersectingSeeds_.Count > 0)
        {
            checkerState_ = CheckerState.disapprove;
            currentColor_ = disapproveColor_;
            mat_.SetColor("_Color", disapproveColor_);
            return;
        }
        checkerState_ = CheckerState.approve;
        mat_.SetColor("_Color", approveColor_);
    }
}
