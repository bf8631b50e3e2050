// Stand-in for Unity's LayerMask (UnityEngine): a bit mask of layers, converting to and from int.
namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };
    }
}
