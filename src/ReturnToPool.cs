using UnityEngine;

/// <summary>
/// Sits on the child that holds the renderer and sends its unit back to the pool once it leaves the
/// view.
/// </summary>
public class ReturnToPool : MonoBehaviour
{
    private BasePoolUnit3D _unit;

    public void Init(BasePoolUnit3D unit)
    {
        _unit = unit;
    }

    void OnBecameInvisible()
    {
        // A unit that is already back in its pool also turns invisible; it is left alone.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        _unit.ReturnToPool();
    }
}
