// Stand-in for the Unity engine, not Unity: components that only hold state. Nothing is drawn
// or played, and agents walk straight to their destination with no navigation mesh.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float length = 1;
        public string state = "";
        public float time;
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
        /// <summary>
        /// In this stub a trigger is a bool that stays set and can be read with GetBool. Unity
        /// keeps triggers apart from bools and resets one once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => bools[name] = true;

        public void Play(string stateName)
        {
            state = stateName;
            time = 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = time / length, length = length };
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        public float length;
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        /// <summary>
        /// Draws straight lines between keys, where Unity's curve follows each key's tangents.
        /// </summary>
        public float Evaluate(float time)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    return i == 0 ? keys[0].value : Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
                }
            }
            return keys.Length == 0 ? 0 : keys[keys.Length - 1].value;
        }
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public List<string> played = new List<string>();

        public void Play() => played.Add(clip?.name);
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3? target;
        public float speed = 3.5f;
        public Vector3 velocity;

        public Vector3 destination { get => target ?? transform.position; set => target = value; }

        internal void Step()
        {
            Vector3 way = destination - transform.position;
            Vector3 step = way.magnitude <= speed * Time.deltaTime ? way : way.normalized * speed * Time.deltaTime;
            transform.position += step;
            velocity = step / Time.deltaTime;
        }
    }
}

namespace UnityEngine.Animations.Rigging
{
    public class TwoBoneIKConstraint : Behaviour
    {
        public float weight = 1;
    }
}
