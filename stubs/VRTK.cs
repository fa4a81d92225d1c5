// Stand-in for the VR toolkit VRTK, not the toolkit: the player's controller grabs and releases
// interactable objects through the calls below.
using UnityEngine;

namespace VRTK
{
    public struct InteractableObjectEventArgs
    {
        public GameObject interactingObject;
    }

    public delegate void InteractableObjectEventHandler(object sender, InteractableObjectEventArgs e);

    public class VRTK_InteractableObject : MonoBehaviour
    {
        public bool isGrabbable = true;
        public event InteractableObjectEventHandler InteractableObjectGrabbed;
        public event InteractableObjectEventHandler InteractableObjectUngrabbed;
        GameObject hand;
        bool wasKinematic;

        /// <summary>The controller grabs: refused while not grabbable or already held. The
        /// rigidbody is kinematic, with no velocity, while held.</summary>
        public bool Grab(GameObject controller)
        {
            if (!isGrabbable || hand != null) return false;
            hand = controller;
            var body = GetComponent<Rigidbody>();
            if (body != null)
            {
                wasKinematic = body.isKinematic;
                body.isKinematic = true;
                body.velocity = Vector3.zero;
            }
            InteractableObjectGrabbed?.Invoke(this, new InteractableObjectEventArgs { interactingObject = controller });
            return true;
        }

        /// <summary>The controller lets go: the rigidbody is given back.</summary>
        public void Release()
        {
            var controller = hand;
            hand = null;
            var body = GetComponent<Rigidbody>();
            if (body != null) body.isKinematic = wasKinematic;
            InteractableObjectUngrabbed?.Invoke(this, new InteractableObjectEventArgs { interactingObject = controller });
        }
    }
}
