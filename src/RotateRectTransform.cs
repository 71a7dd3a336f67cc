/*
 * Spins its RectTransform continuously by Velocity degrees per second around each axis.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class RotateRectTransform : MonoBehaviour {
    private RectTransform _transform;
    public Vector3 Velocity;

    void Awake()
    {
        _transform = GetComponent<RectTransform>();
    }

    void Update () {
        // Unscaled time keeps it turning while Time.timeScale is 0.
        _transform.Rotate(Velocity * Time.unscaledDeltaTime);
    }
}
