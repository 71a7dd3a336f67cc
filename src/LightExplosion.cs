using UnityEngine;
using System.Collections;

/// <summary>
/// A flash of light at an explosion that fades out over its duration.
/// </summary>
public class LightExplosion : MonoBehaviour
{
    [SerializeField]
    private Light _light;
    [SerializeField]
    private float _duration = 0.4f;

    private float _intensity;

    public void Init()
    {
        // The scene's intensity is the brightness at the start of a flash.
        _intensity = _light.intensity;
        _light.enabled = false;
    }

    public void StartExplosion(Vector3 position)
    {
        // A new flash replaces one still fading.
        StopAllCoroutines();
        transform.localPosition = position;
        StartCoroutine(Flash());
    }

    private IEnumerator Flash()
    {
        float time = 0f;
        _light.enabled = true;

        while (time < _duration)
        {
            _light.intensity = _intensity * (1f - time / _duration);
            time += Time.deltaTime;
            yield return null;
        }

        _light.enabled = false;
    }
}
