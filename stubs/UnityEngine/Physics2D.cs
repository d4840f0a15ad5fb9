// A plain stand-in for the Unity engine's 2D physics: bodies move by force and gravity, and
// every collider is a circle. No real physics engine: touching sends messages and nothing more.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag;
        Vector2 force;
        float torque;

        public void AddForce(Vector2 force) => this.force += force;
        public void AddTorque(float torque) => this.torque += torque;

        internal void Step(float dt)
        {
            velocity += (force * (1 / mass) + new Vector2(0, -9.81f * gravityScale)) * dt;
            velocity *= 1 / (1 + drag * dt);
            angularVelocity += torque / mass * dt;
            transform.position += velocity * dt;
            force = default;
            torque = 0;
        }
    }

    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
    }

    public class CircleCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject;
    }
}
