// Stand-in for Unity UI's ScrollRect, LayoutGroup and ContentSizeFitter (UnityEngine.UI): plain holders, no layout.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        /// <summary>(0, 1) is the top left.</summary>
        public Vector2 normalizedPosition { get; set; }
    }

    /// <summary>Not abstract here, so the scene can hold a plain one.</summary>
    public class LayoutGroup : UIBehaviour { }

    public class ContentSizeFitter : UIBehaviour { }
}
