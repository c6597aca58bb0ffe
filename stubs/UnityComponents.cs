/*
 * Stand-in for the Unity components the scripts drive: ParticleSystem (playing flag, start values and the emission
 * module, which writes through to its system), Animator (bool parameters and speed), SkinnedMeshRenderer, Material,
 * Collider and AudioSource. Nothing is rendered or heard.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private float startSizeValue = 1f;
        [SerializeField] private float startSpeedValue = 1f;
        [SerializeField] private float gravityModifierValue;
        [SerializeField] private float rateOverTimeValue = 10f;
        [SerializeField] private float rateOverDistanceValue;
        private bool playing;

        public float startSize
        {
            get { return startSizeValue; }
            set { startSizeValue = value; }
        }

        public float startSpeed
        {
            get { return startSpeedValue; }
            set { startSpeedValue = value; }
        }

        public float gravityModifier
        {
            get { return gravityModifierValue; }
            set { gravityModifierValue = value; }
        }

        /// <summary>
        /// Stays true until Stop in this stub. In Unity a non-looping system stops by itself once
        /// its duration ends.
        /// </summary>
        public bool isPlaying
        {
            get { return playing; }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Play(bool withChildren = true)
        {
            SetPlaying(true, withChildren);
        }

        public void Stop(bool withChildren = true)
        {
            SetPlaying(false, withChildren);
        }

        private void SetPlaying(bool value, bool withChildren)
        {
            foreach (ParticleSystem system in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
            {
                system.playing = value;
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve rateOverTime
            {
                get { return system.rateOverTimeValue; }
                set { system.rateOverTimeValue = value.constant; }
            }

            public MinMaxCurve rateOverDistance
            {
                get { return system.rateOverDistanceValue; }
                set { system.rateOverDistanceValue = value.constant; }
            }
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private float playbackSpeed = 1f;

        public float speed
        {
            get { return playbackSpeed; }
            set { playbackSpeed = value; }
        }

        /// <summary>
        /// Stores any name here. Unity only sets parameters defined in the controller and warns
        /// about others.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }
    }

    public class Material : Object
    {
    }

    public class SkinnedMeshRenderer : Component
    {
        [SerializeField] private Material[] materials;

        public Material[] sharedMaterials
        {
            get { return materials; }
            set { materials = value; }
        }
    }

    public class Collider : Component
    {
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private bool looping;
        private bool playing;

        public bool loop
        {
            get { return looping; }
            set { looping = value; }
        }

        /// <summary>
        /// Stays true until Stop is called. In Unity it turns false once a non-looping clip
        /// finishes.
        /// </summary>
        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
