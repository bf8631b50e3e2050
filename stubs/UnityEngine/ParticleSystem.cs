// Stand-in for Unity's ParticleSystem and ParticleSystemRenderer (UnityEngine): plain holders, no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        MinMaxGradient _startColor = new MinMaxGradient(Color.white);
        Vector3 _shapeScale = Vector3.one;
        Component[] _triggerColliders = new Component[0];

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only this system's flag changes here, but Unity's Play and Stop also act on child
        /// particle systems by default.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// The body is empty, but Unity's Clear removes live particles, which this stub never has.
        /// </summary>
        public void Clear() { }

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public TriggerModule trigger => new TriggerModule(this);

        /// <summary>Writes through to its system, like Unity's module structs.</summary>
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get => ps._startColor; set => ps._startColor = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public Vector3 scale { get => ps._shapeScale; set => ps._shapeScale = value; }
        }

        public struct TriggerModule
        {
            readonly ParticleSystem ps;
            internal TriggerModule(ParticleSystem ps) { this.ps = ps; }

            public void SetCollider(int index, Component collider)
            {
                // A new array each time, so clones that copied the field never share a change.
                var list = new Component[System.Math.Max(ps._triggerColliders.Length, index + 1)];
                ps._triggerColliders.CopyTo(list, 0);
                list[index] = collider;
                ps._triggerColliders = list;
            }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh { get; set; }
    }
}
