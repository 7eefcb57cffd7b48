// Stand-in for Rewired's ControlMapper (the in-game remapping screen): open/closed state and the screen-closed event; nothing is drawn.
using UnityEngine;
using UnityEngine.Events;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        public event UnityAction onScreenClosed;
        public bool isOpen { get; private set; }

        public void Open() => isOpen = true;

        // Closes the screen (as the player leaving it would) and raises onScreenClosed.
        public void Close(bool save)
        {
            if (!isOpen) return;
            isOpen = false;
            onScreenClosed?.Invoke();
        }
    }
}
