// Stand-in for the standard assets' rigidbody drag script: while a finger is down, the rigidbody
// whose collider was under it when it touched follows the finger at its depth.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class DragRigidbody : MonoBehaviour
    {
        private Rigidbody _body;
        private float _depth;

        public bool IsDrag
        {
            get { return _body != null; }
        }

        public Rigidbody Body
        {
            get { return _body; }
        }

        public void DisableDrag()
        {
            _body = null;
        }

        private void Update()
        {
            Touch[] touches = Input.touches;
            Camera camera = Camera.main;
            if (camera == null || touches.Length == 0 || touches[0].phase == TouchPhase.Ended || touches[0].phase == TouchPhase.Canceled)
            {
                _body = null;
                return;
            }
            Vector2 point = touches[0].position;
            if (_body == null && touches[0].phase == TouchPhase.Began)
                _body = Pick(camera, point);
            if (_body == null)
                return;
            _body.MovePosition(camera.ScreenToWorldPoint(new Vector3(point.x, point.y, _depth)));
            _body.velocity = Vector3.zero;
        }

        // The first rigidbody whose collider's bounding sphere holds the touched point at its depth.
        private Rigidbody Pick(Camera camera, Vector2 point)
        {
            foreach (Collider collider in EngineHost.ActiveComponents<Collider>())
            {
                Rigidbody body = collider.GetComponent<Rigidbody>();
                if (!collider.enabled || body == null)
                    continue;
                Vector3 position = collider.transform.position;
                float depth = camera.transform.InverseTransformPoint(position).z;
                Vector3 touched = camera.ScreenToWorldPoint(new Vector3(point.x, point.y, depth));
                if (Vector3.Distance(touched, position) <= collider.HalfExtents(collider.transform.lossyScale).magnitude)
                {
                    _depth = depth;
                    return body;
                }
            }
            return null;
        }
    }
}
