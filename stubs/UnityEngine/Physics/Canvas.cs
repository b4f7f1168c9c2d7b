// Stand-in for UnityEngine's Canvas and CanvasGroup (Unity engine): the values the UI scripts set and read back; no drawing.
using System;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    public class Canvas : Behaviour
    {
        private RenderMode _renderMode = RenderMode.ScreenSpaceOverlay;
        private Camera _worldCamera;
        private int _sortingOrder;

        public RenderMode renderMode
        {
            get => _renderMode;
            set => _renderMode = value;
        }

        public Camera worldCamera
        {
            get => _worldCamera;
            set => _worldCamera = value;
        }

        public int sortingOrder
        {
            get => _sortingOrder;
            set => _sortingOrder = value;
        }
    }

    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;
        private bool _interactable = true;
        private bool _blocksRaycasts = true;

        // Kept within 0..1, as Unity keeps it.
        public float alpha
        {
            get => _alpha;
            set => _alpha = Math.Clamp(value, 0f, 1f);
        }

        public bool interactable
        {
            get => _interactable;
            set => _interactable = value;
        }

        public bool blocksRaycasts
        {
            get => _blocksRaycasts;
            set => _blocksRaycasts = value;
        }
    }
}
