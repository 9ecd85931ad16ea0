// Stand-in for Unity's ParticleSystem (UnityEngine): settings and play state only, no particles.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float emissionRate, startSpeed, startSize;
        public bool isPlaying { get; private set; }
        [SerializeField] MinMaxCurve startLifetime, velocityZ;

        /// <summary>
        /// Only sets the flag: unlike Unity, the system never stops by itself when its duration
        /// ends, and child systems are not played or stopped.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        // The modules are views: setting a member writes through to the system, as in Unity.
        public MainModule main => new MainModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve startLifetime { get => system.startLifetime; set => system.startLifetime = value; }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal VelocityOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve z { get => system.velocityZ; set => system.velocityZ = value; }
        }
    }
}
