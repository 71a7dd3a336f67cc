// Stand-in for Unity's UI and event system: graphics, selectables, canvas groups, a scroll rect and the drag handler interfaces. Nothing is drawn and no pointer input is routed.
using System;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;
        private bool _interactable = true;
        private bool _blocksRaycasts = true;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = value; }
        }

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return _blocksRaycasts; }
            set { _blocksRaycasts = value; }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }
    }

    // The host makes one with new PointerEventData() to call the drag handlers; it carries nothing.
    public class PointerEventData
    {
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        private Color _color = Color.white;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }

    public class Image : Graphic
    {
        private Sprite _sprite;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }
    }

    public class Text : Graphic
    {
        private string _text = string.Empty;
        private int _fontSize = 14;

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        public int fontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class Selectable : UIBehaviour
    {
        private bool _interactable = true;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        private bool _isOn;

        public bool isOn
        {
            get { return _isOn; }
            set { _isOn = value; }
        }
    }

    /// <summary>
    /// The viewport is this object's own RectTransform. The horizontal normalized position is
    /// where the content's left edge sits over the width it can scroll: 0 with the left edges
    /// lined up, 1 with the right edges lined up. A velocity left by a drag moves the content
    /// and dies away at Unity's default deceleration rate.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        private const float DecelerationRate = 0.135f;

        private RectTransform _content;
        private bool _horizontal = true;
        private bool _vertical = true;
        [NonSerialized]
        private Vector2 _velocity;

        public RectTransform content
        {
            get { return _content; }
            set { _content = value; }
        }

        public bool horizontal
        {
            get { return _horizontal; }
            set { _horizontal = value; }
        }

        public bool vertical
        {
            get { return _vertical; }
            set { _vertical = value; }
        }

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                float hidden = _content.sizeDelta.x - ViewportWidth;
                if (hidden <= 0f)
                    return ContentLeft < 0f ? 1f : 0f;
                return -ContentLeft / hidden;
            }
            set
            {
                Vector2 position = _content.anchoredPosition;
                position.x += -value * (_content.sizeDelta.x - ViewportWidth) - ContentLeft;
                _content.anchoredPosition = position;
            }
        }

        private float ContentLeft
        {
            get { return _content.anchoredPosition.x - _content.pivot.x * _content.sizeDelta.x; }
        }

        private float ViewportWidth
        {
            get { return GetComponent<RectTransform>().sizeDelta.x; }
        }

        private void LateUpdate()
        {
            if (_content == null || _velocity == Vector2.zero)
                return;
            float dt = Time.deltaTime;
            _velocity *= (float)Math.Pow(DecelerationRate, dt);
            if (!_horizontal || Math.Abs(_velocity.x) < 1f)
                _velocity.x = 0f;
            if (!_vertical || Math.Abs(_velocity.y) < 1f)
                _velocity.y = 0f;
            _content.anchoredPosition = _content.anchoredPosition + _velocity * dt;
        }
    }
}
