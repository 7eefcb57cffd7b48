// Stand-in for Unity's CanvasGroup and RectTransform (UnityEngine): plain value holders.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        private float a = 1f;
        public float alpha { get => a; set => a = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class RectTransform : Transform
    {
        // Anchors are taken to meet at the parent's pivot, so the anchored position is the local x, y.
        public Vector2 anchoredPosition
        {
            get { var p = localPosition; return new Vector2(p.x, p.y); }
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector2 sizeDelta { get; set; }
    }
}
