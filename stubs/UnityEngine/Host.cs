// A plain stand-in for the Unity engine's player loop: the host builds a scene, then runs its
// frames and passes on focus, as the Unity player would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // Ends the old scene, so that lookups of its objects find null.
        public static void NewScene()
        {
            foreach (var gameObject in GameObject.scene) Remove(gameObject);
            GameObject.scene.Clear();
            GameObject.doomed.Clear();
            touching.Clear();
            Input.Clear();
            Time.timeScale = 1f;
            Cursor.lockState = CursorLockMode.None;
            Application.quitRequested = false;
        }

        // A prefab is not in the scene: neither updated nor found, only copied.
        public static GameObject Prefab(string name, string tag)
        {
            var prefab = new GameObject(name) { tag = tag };
            GameObject.scene.Remove(prefab);
            return prefab;
        }

        // One frame; a button's click comes after physics, before the frame's destroys.
        public static void Frame(Action click = null)
        {
            var active = GameObject.scene.Where(g => g.activeSelf).ToList();
            var behaviours = active.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.enabled && b.gameObject.activeSelf))
                Send(behaviour, "Update");
            // Here physics and collision messages come after Update, whereas Unity runs its
            // physics step and collision callbacks before Update.
            Physics(active.Where(g => g.activeSelf).ToList());
            click?.Invoke();
            foreach (var gameObject in GameObject.doomed) Remove(gameObject);
            GameObject.scene.RemoveAll(g => g.destroyed);
            GameObject.doomed.Clear();
            Input.Clear();
        }

        public static void Focus(bool hasFocus)
        {
            foreach (var gameObject in GameObject.scene.Where(g => g.activeSelf).ToList())
                SendAll(gameObject, "OnApplicationFocus", hasFocus);
        }

        static void Physics(List<GameObject> active)
        {
            foreach (var body in active.Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null))
                body.Step(Time.deltaTime);

            var colliders = active.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToArray();
            var positions = colliders.Select(c => c.transform.position).ToArray();
            var hasBody = colliders.Select(c => c.GetComponent<Rigidbody2D>() != null).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var began = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    // Every collider, polygon included, is tested as a circle of its radius, and
                    // overlapping bodies are never pushed apart. Unity uses each collider's real
                    // shape and resolves the contact.
                    float dx = positions[i].x - positions[j].x, dy = positions[i].y - positions[j].y, reach = colliders[i].radius + colliders[j].radius;
                    if ((hasBody[i] || hasBody[j]) && colliders[i].gameObject != colliders[j].gameObject && dx * dx + dy * dy < reach * reach)
                    {
                        var pair = (colliders[i], colliders[j]);
                        now.Add(pair);
                        if (!touching.Contains(pair) && !touching.Contains((pair.Item2, pair.Item1))) began.Add(pair);
                    }
                }
            // Only the first frame of an overlap sends OnCollisionEnter2D. There is no
            // OnCollisionStay2D or OnCollisionExit2D, both of which Unity sends.
            touching = now;
            foreach (var (a, b) in began)
            {
                SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
            }
        }

        // Messages reach private methods by name, as Unity's do.
        static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, args);
        }

        static void SendAll(GameObject gameObject, string message, object arg)
        {
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, message, arg);
        }

        static void Remove(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (var component in gameObject.components) component.destroyed = true;
        }
    }
}
