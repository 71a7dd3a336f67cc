/*
 * Lifecycle base for pooled objects. StartSaveInPool parents the object under a pool and runs
 * InitInPool. A coroutine then waits until Start has run before ReturnToPool deactivates the
 * object, re-parents it at local zero and runs DeinitInPool. Subclasses extend this through the
 * virtual hooks.
 */
using UnityEngine;
using System.Collections;

public class BasePoolUnit3D : MonoBehaviour
{
    Transform _pool;

#region Unity

    /// <summary>
    /// Cleared by Start; SaveInPool polls it every frame before returning the object to the pool.
    /// </summary>
    protected bool isNotStart = true;

    void Start()
    {
        isNotStart = false;
        WhenStart();
    }

    protected virtual void WhenStart()
    {

    }

    void OnEnable()
    {
        WhenOnEnable();
    }

    protected virtual void WhenOnEnable()
    {

    }

#endregion

#region Public

    // Сохранение юнита в пуле в неактивном режиме
    public void StartSaveInPool(Transform pool)
    {
        StartCoroutine(SaveInPool(pool));
    }

    IEnumerator SaveInPool(Transform pool)
    {
        _pool = pool;
        transform.SetParent(_pool);
        InitInPool();

        yield return null;

        while (isNotStart)
        {
            yield return null;
        }

        ReturnToPool();
    }

#endregion

#region Private

    // Dont store in Pool - deactivate! - cause `Activate` game mechanics
    protected virtual void InitInPool()
    {

    }

    public virtual void ReturnToPool()
    {
        gameObject.SetActive(false);
        transform.SetParent(_pool);
        transform.localPosition = Vector3.zero;

        DeinitInPool();
    }

    protected virtual void DeinitInPool()
    {

    }

#endregion
}
