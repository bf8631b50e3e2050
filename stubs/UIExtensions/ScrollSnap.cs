// Stand-in for Unity UI Extensions' ScrollSnapBase and ScrollRectExtensions (UnityEngine.UI.Extensions): page index and events, no scrolling.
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

        int _currentPage;
        public int CurrentPage => _currentPage;

        void Awake()
        {
            _scroll_rect = GetComponent<ScrollRect>();
            _currentPage = StartingScreen;
        }

        /// <summary>Moves to a page and raises OnSelectionPageChangedEvent with it.</summary>
        public void GoToScreen(int screenIndex)
        {
            _currentPage = screenIndex;
            OnSelectionPageChangedEvent.Invoke(_currentPage);
        }
    }

    public static class ScrollRectExtensions
    {
        public static void ScrollToTop(this ScrollRect scrollRect) => scrollRect.normalizedPosition = new Vector2(0, 1);
    }
}
