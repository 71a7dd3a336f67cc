/*
 * A horizontal, snapping carousel on top of a ScrollRect. InitWithItems creates a Content object
 * sized for one cell per model plus empty padding slots on each side, so the first and last items
 * can reach the centre. After a drag it waits for the scroll to slow down, rounds the normalized
 * position to the nearest item step, highlights that cell and raises ScrolledToItem;
 * StartScrolling fires when a drag begins. Awake must run before InitWithItems, because the cached
 * components are used there.
 */
namespace Shop
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    [RequireComponent(typeof(RectTransform), typeof(ScrollRect))]
    public class ScrollGrid : UIBehaviour, IBeginDragHandler, IEndDragHandler
    {

        [SerializeField] private Camera CameraMain;
        //not calculating dynamically so it will not dependent to updates
        [SerializeField] private int _elementsOnScreen;
        [SerializeField] private RectTransform _contentElementTransform;

        private ScrollRect _scrollRect;

        private RectTransform _transform;
        private RectTransform _contentTransform;

        /// <summary>
        /// Size of one cell: the viewport width divided by _elementsOnScreen, at full height.
        /// </summary>
        private Size _contentElementSize;

        //generate it dynamically
        private int _paddingElements;
        /// <summary>
        /// Cells are stored in model order, so an index into _model is also an index into _cells;
        /// padding slots get no cell.
        /// </summary>
        private List<ScrollGridCell> _cells = new List<ScrollGridCell>();
        private List<ScrollGridCell.Model> _model = new List<ScrollGridCell.Model>();

        private bool _isDragging = false;
        private float _percentPerElement;
        private float _startOffset;

        /// <summary>
        /// Index into both _model and _cells; it is only changed inside RoundWithStep.
        /// </summary>
        private int _selectedElement;

        private Coroutine _curentCoroutine;

        public event Action StartScrolling;
        public event Action<ScrollGridCell.Model> ScrolledToItem;

        public List<ScrollGridCell.Model> Model
        {
            get { return _model; }
            set { _model = value; }
        }

        public ScrollGridCell CurrentCell
        {
            get { return _cells[_selectedElement]; }
        }

        protected override void Awake()
        {
            base.Awake();
            CacheComponents();
        }
        private void InstantinateElements(int elements)
        {
            // Example: 5 items, 3 on screen, padding 1: the content is 5 + 2 = 7 cell widths wide.
            _contentTransform.sizeDelta = new Vector2(_contentElementSize.Width * (elements + 2 * _paddingElements), 0);
            for (int i = _paddingElements; i < elements + _paddingElements; i++)
            {
                var cell = InstantinateCellAtIndex(i);
                cell.UpdateUIWithData(_model[i - _paddingElements]);
                _cells.Add(cell);
            }
        }

        private ScrollGridCell InstantinateCellAtIndex(int i)
        {
            var cellObject = Instantiate(_contentElementTransform.gameObject);
            var rt = cellObject.GetComponent<RectTransform>();

            cellObject.transform.SetParent(_contentTransform.transform);
            // Anchoring and pivot at the bottom-left make anchoredPosition.x equal the cell's left
            // edge, at slot i times the cell width.
            rt.anchorMax = Vector2.zero;
            rt.anchorMin = Vector2.zero;
            rt.pivot = Vector2.zero;

            cellObject.transform.localScale = Vector3.one;
            rt.anchoredPosition = new Vector2(_contentElementSize.Width * i, 0);
            rt.sizeDelta = new Vector2(_contentElementSize.Width, _contentElementSize.Height);
            return cellObject.GetComponent<ScrollGridCell>();
        }

        private void Update()
        {
            if (_isDragging)
            {
                // Once the drag moves more than half a step from where it started, the old
                // selection is unhighlighted; clearing _isDragging makes this happen only once per
                // drag.
                if (Math.Abs(_scrollRect.horizontalNormalizedPosition - _startOffset) >= _percentPerElement / 2)
                {
                    _isDragging = false;
                    _cells[_selectedElement].ChangeState(false, true);
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _isDragging = true;

            _startOffset = _scrollRect.horizontalNormalizedPosition;

            if (_curentCoroutine != null)
            {
                StopCoroutine(_curentCoroutine);
                _curentCoroutine = null;
            }

            if (StartScrolling != null)
                StartScrolling();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _isDragging = false;

            _cells[_selectedElement].ChangeState(false, true);
            // Snaps to the nearest item over one second.
            _curentCoroutine = StartCoroutine(ScrollToPosition(1));
        }

        private void HighlightSelected(bool animated = true)
        {
            _cells[_selectedElement].ChangeState(true, animated);
            if (ScrolledToItem != null)
                ScrolledToItem(_model[_selectedElement]);
        }

        /// <summary>
        /// Sets _selectedElement as a side effect. With step 0.25 and side 0: value 0.3 gives a
        /// remainder of 0.05 below the half step, so the index stays 1 and the result is 0.25;
        /// value 0.4 gives a remainder of 0.15, so the index becomes 2 and the result is 0.5. A
        /// positive side always truncates, and a negative side always adds one.
        /// </summary>
        private float RoundWithStep(float value, float step, int scrollSide)
        {
            var halfStep = step / 2;
            var stepModulo = (int)(value / step);

            if ((value - stepModulo * step) >= halfStep)
            {
                if (scrollSide <= 0)
                    stepModulo += 1;
            }
            else
            {
                if (scrollSide < 0)
                    stepModulo += 1;
            }
            _selectedElement = Clamp(stepModulo, 0, _model.Count - 1);

            return _selectedElement * step;
        }

        int Clamp(int value, int min, int max)
        {
            return value <= min ? min : value >= max ? max : value;
        }

        private IEnumerator ScrollToPosition(float time)
        {
            // Waits while horizontal velocity is above 750 units per second, so a fast fling
            // settles before the snap.
            var isKinetic = Math.Abs(_scrollRect.velocity.x) > 750f;
            while (Math.Abs(_scrollRect.velocity.x) > 750f)
            {
                yield return new WaitForEndOfFrame();
            }

            // Number of scroll steps. With 5 items, 3 on screen and padding 1: 5 - 3 + 2 = 4, so
            // the step is 0.25 and item k is centred at position k * 0.25.
            int hidedElements = _model.Count - _elementsOnScreen + _paddingElements * 2;
            var percentPerElement = 1.0f / hidedElements;

            var currentOffset = _scrollRect.horizontalNormalizedPosition;
            var nextOffset = RoundWithStep(currentOffset, percentPerElement, isKinetic ? 0 : 0);

            HighlightSelected(true);

            float elapsedTime = 0;
            while (elapsedTime < time)
            {
                // Lerps from the current position with a growing t, which eases in over the given
                // time; it uses scaled deltaTime, so it only advances while the time scale is
                // above zero.
                _scrollRect.horizontalNormalizedPosition = Mathf.Lerp(_scrollRect.horizontalNormalizedPosition, nextOffset, (elapsedTime / time));
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }

        public void ShowCellAtIndex(int index, bool animated = true)
        {
            int newIndex = Clamp(index, 0, _model.Count - 1);

            // Selecting the item that is already selected does nothing, not even a re-highlight.
            if (newIndex == _selectedElement)
                return;

            if (_curentCoroutine != null)
            {
                StopCoroutine(_curentCoroutine);
                _curentCoroutine = null;
            }

            _cells[_selectedElement].ChangeState(false, false);

            int hidedElements = _model.Count - _elementsOnScreen + _paddingElements * 2;
            var percentPerElement = 1.0f / hidedElements;

            // Adding a tenth of a step keeps the truncation in RoundWithStep on newIndex despite
            // float error: with index 2 and step 0.25, 0.525 rounds to index 2 and position 0.5.
            // The jump has no animation.
            _scrollRect.horizontalNormalizedPosition = RoundWithStep((percentPerElement * newIndex) + percentPerElement * 0.1f, percentPerElement, 0);
            HighlightSelected(animated);
        }

        public void InitWithItems(List<ScrollGridCell.Model> items)
        {
            _model = items;

            // InitiaSetup needs _model already set to compute the step size; the first
            // HighlightSelected also raises ScrolledToItem for item 0.
            InitiaSetup();
            InstantinateElements(_model.Count);
            HighlightSelected(false);
        }

        private void CacheComponents()
        {
            _transform = GetComponent<RectTransform>();
            _scrollRect = GetComponent<ScrollRect>();
        }

        private void InitiaSetup()
        {
            // Makes the viewport width equal its height times the camera aspect.
            _transform.sizeDelta = new Vector2(_transform.sizeDelta.y * CameraMain.aspect, _transform.sizeDelta.y);

            GameObject content = new GameObject("Content");

            content.transform.SetParent(gameObject.transform);

            _contentTransform = content.AddComponent<RectTransform>();

            // Content is pinned to the left edge and stretched over the full height, so it grows
            // to the right as its width increases.
            _contentTransform.pivot = new Vector2(0, 0.5f);
            _contentTransform.anchorMin = Vector2.zero;
            _contentTransform.anchorMax = new Vector2(0, 1);

            _contentTransform.offsetMin = new Vector2(_contentTransform.offsetMin.x, 0);
            _contentTransform.offsetMax = new Vector2(_contentTransform.offsetMax.x, 0);

            _contentTransform.anchoredPosition = Vector2.zero;

            _contentTransform.localScale = Vector3.one;

            _contentElementSize = _transform.GetSize();

            _contentElementSize = new Size(_contentElementSize.Width / _elementsOnScreen, _contentElementSize.Height);

            // Integer division: 3 on screen gives 1 padding slot per side, and 4 gives 2.
            _paddingElements = _elementsOnScreen / 2;

            int hidedElements = _model.Count - _elementsOnScreen + _paddingElements * 2;
            _percentPerElement = 1.0f / hidedElements;

            _scrollRect.content = _contentTransform;
            _scrollRect.horizontal = true;
            _scrollRect.vertical = false;
        }
    }


    public struct Point
    {
        public Point(float x, float y) : this()
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }

        public override string ToString()
        {
            return string.Format("[Point: X={0}, Y={1}]", X, Y);
        }
    }

    public struct Size
    {
        public Size(float width, float height) : this()
        {
            // Absolute values make a negative sizeDelta still give a positive size.
            Width = Math.Abs(width);
            Height = Math.Abs(height);
        }

        public float Height { get; set; }

        public float Width { get; set; }

        public override string ToString()
        {
            return string.Format("[Size: Height={0}, Width={1}]", Height, Width);
        }
    }

    public static class RectTransformExtensions
    {
        /// <summary>
        /// Reads sizeDelta, which matches the rect size only when the anchors coincide.
        /// </summary>
        public static Size GetSize(this RectTransform _this)
        {
            var sizeDelta = _this.sizeDelta;
            return new Size(sizeDelta.x, sizeDelta.y);
        }
    }
}
