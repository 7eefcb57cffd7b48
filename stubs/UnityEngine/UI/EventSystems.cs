// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, EventSystem selection and the select/deselect handlers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }

    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system passed in is dropped in this stub, unlike Unity, whose event data keeps
        /// it and exposes its input module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current => systems.Count > 0 ? systems[0] : null;

        private GameObject selected;
        private bool selecting;
        public GameObject currentSelectedGameObject => selected;

        protected override void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); }

        // Deselects the old object and selects the new one, telling their handlers, as Unity does.
        public void SetSelectedGameObject(GameObject go)
        {
            if (selecting) { Debug.LogError("Attempting to select " + go + " while already selecting an object."); return; }
            if (go == selected) return;
            selecting = true;
            try
            {
                var data = new BaseEventData(this);
                var old = selected;
                if (old != null && old.activeInHierarchy)
                    foreach (var h in old.GetComponents<IDeselectHandler>()) if (Receives(h)) h.OnDeselect(data);
                selected = go;
                if (go != null && go.activeInHierarchy)
                    foreach (var h in go.GetComponents<ISelectHandler>()) if (Receives(h)) h.OnSelect(data);
            }
            finally { selecting = false; }
        }

        private static bool Receives(object handler) => !(handler is Behaviour b) || b.isActiveAndEnabled;
    }
}
