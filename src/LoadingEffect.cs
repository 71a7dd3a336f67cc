/*
 * Turns a UI element in 45-degree steps to make a spinner, driven by the frame counter rather than
 * elapsed time.
 */
using UnityEngine;

public class LoadingEffect : MonoBehaviour, ILifeCycle {
    private RectTransform _rectTrans;
    private Vector3 _rotation;
    [Range(0, 2f)]
    public float TimeScale = 0.25f;

    public void Init()
    {
        // Init must run before the first Update, since Update writes through _rectTrans.
        _rectTrans = GetComponent<RectTransform>();
        _rotation = new Vector3();
    }

    private void Update()
    {
        // Example with TimeScale 0.25: frame 10 gives 2.5, which Mathf.Round makes 2; 2 % 8 is 2,
        // and 2 * -45 gives -90 degrees on z.
        float time = Time.frameCount * TimeScale;
        time = Mathf.Round(time);
        time %= 8;
        time *= -45;
        _rotation.z = time;
        _rectTrans.localEulerAngles = _rotation;
    }

    public void WhenShowScreen()
    {

    }

    public void WhenCloseScreen()
    {

    }
}
