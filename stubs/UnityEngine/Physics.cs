// Stand-in for Unity's physics: plain boxes, a character controller that walks on box tops, and
// rigidbodies that fall until they enter a box. It is not Unity's physics engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public PhysicMaterial material;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        /// <summary>
        /// Active solid boxes without a Rigidbody: the ground that bodies land on.
        /// </summary>
        internal static IEnumerable<BoxCollider> Solids()
        {
            return Engine.components.OfType<BoxCollider>().Where(b => !b.isTrigger && b.attachedRigidbody == null && b.gameObject.activeInHierarchy).ToList();
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);

        private Vector3 Half
        {
            get { Vector3 s = transform.localScale; return new Vector3(size.x * s.x / 2f, size.y * s.y / 2f, size.z * s.z / 2f); }
        }

        internal float Top
        {
            get { return transform.position.y + Half.y; }
        }

        internal bool ContainsXZ(Vector3 p)
        {
            Vector3 c = transform.position, h = Half;
            return Mathf.Abs(p.x - c.x) <= h.x && Mathf.Abs(p.z - c.z) <= h.z;
        }

        internal bool Contains(Vector3 p)
        {
            return ContainsXZ(p) && Mathf.Abs(p.y - transform.position.y) <= Half.y;
        }
    }

    public class Collision
    {
        public Collider collider;
    }

    public class ControllerColliderHit
    {
        public Collider collider;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    /// <summary>
    /// The feet are the position. Boxes of the controller's own object and children don't count.
    /// </summary>
    public class CharacterController : Collider
    {
        private const float stepOffset = 0.3f;
        public bool isGrounded;
        public bool detectCollisions = true;
        private List<BoxCollider> triggers = new List<BoxCollider>();

        public void Move(Vector3 motion)
        {
            Vector3 before = transform.position;
            Vector3 after = before + motion;
            BoxCollider ground = null;
            if (detectCollisions)
                foreach (BoxCollider box in Solids().Where(b => !Owns(b) && b.ContainsXZ(after) && b.Top >= after.y && b.Top <= before.y + stepOffset))
                    if (ground == null || box.Top > ground.Top)
                        ground = box;
            isGrounded = ground != null;
            if (isGrounded)
                after.y = ground.Top;
            transform.position = after;
            if (!detectCollisions)
                return;
            if (isGrounded)
                Engine.SendMessage(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = ground });
            List<BoxCollider> inside = Engine.components.OfType<BoxCollider>().Where(b => b.isTrigger && b.gameObject.activeInHierarchy && !Owns(b) && b.Contains(after)).ToList();
            foreach (BoxCollider trigger in inside.Except(triggers))
            {
                Engine.SendMessage(gameObject, "OnTriggerEnter", trigger);
                Engine.SendMessage(trigger.gameObject, "OnTriggerEnter", this);
            }
            // No OnTriggerExit is sent when the controller leaves a trigger, though Unity sends
            // one.
            triggers = inside;
        }

        private bool Owns(Collider collider)
        {
            for (Transform t = collider.transform; t != null; t = t.parent)
                if (t == transform)
                    return true;
            return false;
        }
    }

    /// <summary>
    /// A non-kinematic body falls under gravity and stops inside the first solid box it enters.
    /// </summary>
    public class Rigidbody : Component
    {
        private const float gravity = -9.81f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;

        internal void Step()
        {
            if (isKinematic || !gameObject.activeInHierarchy || SolidAt(transform.position) != null)
                return;
            // Unlike Unity, angularVelocity never turns the body.
            velocity.y += gravity * Time.deltaTime;
            transform.position = transform.position + velocity * Time.deltaTime;
            BoxCollider box = SolidAt(transform.position);
            if (box == null)
                return;
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
            Engine.SendMessage(gameObject, "OnCollisionEnter", new Collision { collider = box });
            Engine.SendMessage(box.gameObject, "OnCollisionEnter", new Collision { collider = GetComponent<Collider>() });
        }

        private static BoxCollider SolidAt(Vector3 position)
        {
            return Collider.Solids().FirstOrDefault(b => b.Contains(position));
        }
    }
}
