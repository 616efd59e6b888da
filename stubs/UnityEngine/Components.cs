// Stand-in for the Unity engine's components: plain physics, camera projection, sound, particles,
// animation and file reads, with only the members that src/ and the host example call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float drag;
        public Vector3 velocity;
        Vector3 force;

        public void AddForce(Vector3 add)
        {
            if (!isKinematic)
            {
                force = force + add;
            }
        }

        // Mass 1: velocity grows by the forces of the last frame and is damped by drag.
        internal void Move(float dt)
        {
            velocity = isKinematic ? new Vector3() : (velocity + force * dt) * Math.Max(0f, 1f - drag * dt);
            transform.position = transform.position + velocity * dt;
            force = new Vector3();
        }
    }

    // A box of the given size round its object's position, not turned with it.
    public class Collider : Behaviour
    {
        /// <summary>
        /// Unity's Collider base class has no size; box sizes belong to BoxCollider there.
        /// </summary>
        public Vector3 size = new Vector3(1f, 1f, 1f);
        public bool isTrigger;

        internal bool Touches(Collider other)
        {
            Vector3 d = transform.position - other.transform.position;
            return Math.Abs(d.x) * 2f < size.x + other.size.x && Math.Abs(d.y) * 2f < size.y + other.size.y && Math.Abs(d.z) * 2f < size.z + other.size.z;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    internal static class Physics
    {
        // Moves the bodies, then tells both objects of each contact that began in this step.
        internal static void Step(float dt)
        {
            Engine e = Engine.Now;
            List<GameObject> live = e.Objects.Where(o => o.activeInHierarchy).ToList();
            foreach (Rigidbody body in live.Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null))
            {
                body.Move(dt);
            }
            List<Collider> colliders = live.Select(o => o.GetComponent<Collider>()).Where(c => c != null && c.enabled).ToList();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> began = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if ((a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null) && a.Touches(b))
                    {
                        touching.Add((a, b));
                        if (!e.Contacts.Contains((a, b)))
                        {
                            began.Add((a, b));
                        }
                    }
                }
            }
            e.Contacts = touching;
            foreach ((Collider a, Collider b) in began)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a.gameObject, "OnTriggerEnter", b);
                    Tell(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Tell(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    Tell(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
        }

        static void Tell(GameObject obj, string message, object arg)
        {
            foreach (MonoBehaviour behaviour in obj.Components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(behaviour, message, arg);
            }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // Perspective projection to pixels, x from the left and y from the bottom; z is the depth.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float scale = pixelHeight / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) / p.z;
            return new Vector3(pixelWidth / 2f + p.x * scale, pixelHeight / 2f + p.y * scale, p.z);
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Stays true until Stop is called; in Unity, isPlaying also turns false by itself once the
        /// clip ends.
        /// </summary>
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: " + gameObject.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    // Draws nothing: there is no renderer here.
    public class ParticleSystem : Component
    {
        public MainModule main = new MainModule { duration = 1f };

        public struct MainModule
        {
            public float duration;
        }

        public void Play(bool withChildren = true)
        {
        }
    }

    public class Animation : Behaviour
    {
        public float length = 1f;
        float started = float.NegativeInfinity;

        /// <summary>
        /// True for length seconds of game time after the last Play, with no clip involved; Unity's
        /// Animation reports whether its clips are actually playing.
        /// </summary>
        public bool isPlaying { get { return Time.time - started < length; } }

        public void Play()
        {
            started = Time.time;
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Only stores the value, and nothing reads it; in Unity, Animator parameters drive the
        /// state machine's transitions.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    public class MeshRenderer : Behaviour
    {
    }

    // Reads a file URL at once.
    public class WWW
    {
        public byte[] bytes;
        public bool isDone { get { return true; } }

        public WWW(string url)
        {
            bytes = File.ReadAllBytes(url.Substring(url.IndexOf("file://") + 7));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
