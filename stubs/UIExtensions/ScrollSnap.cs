// Stand-in for Unity UI Extensions' ScrollSnapBase and ScrollRectExtensions (UnityEngine.UI.Extensions): page index and events; a horizontal drag turns one page, no scrolling.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class ScrollSnapBase : MonoBehaviour
    {
        [Serializable] public class SelectionPageChangedEvent : UnityEvent<int> { }

        internal ScrollRect _scroll_rect;
        public int StartingScreen = 1;
        /// <summary>Raised with the new page when the page changes.</summary>
        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        [SerializeField] int _screens = 1;
        int _currentPage;
        Vector3 _pressPosition;
        bool _changed;
        public int CurrentPage => _currentPage;

        void Awake()
        {
            _scroll_rect = GetComponent<ScrollRect>();
            _currentPage = StartingScreen;
        }

        /// <summary>A drag of a tenth of the screen's width, while the scroll rect is enabled, turns one page.</summary>
        void Update()
        {
            if (_changed)
            {
                _changed = false;
                OnSelectionPageChangedEvent.Invoke(_currentPage);
            }
            if (Input.GetMouseButtonDown(0)) _pressPosition = Input.mousePosition;
            else if (Input.GetMouseButtonUp(0) && (_scroll_rect == null || _scroll_rect.enabled))
            {
                float dx = Input.mousePosition.x - _pressPosition.x;
                int page = Mathf.Clamp(_currentPage + (dx < 0 ? 1 : -1), 0, _screens - 1);
                if (Mathf.Abs(dx) > Screen.width * 0.1f && page != _currentPage) GoToScreen(page);
            }
        }

        /// <summary>Moves to a page; OnSelectionPageChangedEvent follows with it when the move ends (the next frame).</summary>
        public void GoToScreen(int screenIndex)
        {
            _currentPage = screenIndex;
            _changed = true;
        }
    }

    public static class ScrollRectExtensions
    {
        public static void ScrollToTop(this ScrollRect scrollRect) => scrollRect.normalizedPosition = new Vector2(0, 1);
    }
}
