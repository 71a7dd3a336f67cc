using UnityEngine;

// Самый простой пул
public class Pool : MonoBehaviour, IInitCorotin
{
	// Префаб целевого объекта для пула
	[SerializeField]
    private GameObject _prefab;

	// Кол-во целевых объектов
	[SerializeField]
    private int _size = 10;

#region Public

    /// <summary>
    /// Creates all units up front. Each one deactivates itself into the pool after its first Start.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < _size; i++) {
            InstantiateUnit();
        }
    }

    // Возвращает свободный объект для использования
    public GameObject GetUnit()
    {
        if (transform.childCount == 0)
        {
            Debug.LogErrorFormat("You need increase pool of {0}", gameObject.name);
        }

        // Hands out the first child. It stays free until the caller reparents it, so reparent
        // before the next request.
        return transform.GetChild(0).gameObject;
    }

#endregion


#region Private

    // Создаем одну работоспособную единицу в пуле
    private void InstantiateUnit()
    {
        // Every unit comes from the single prefab and needs a BasePoolUnit3D component.
        GameObject unitGo = (GameObject)Instantiate(_prefab);
        BasePoolUnit3D poolBase = unitGo.GetComponent<BasePoolUnit3D>();
        poolBase.StartSaveInPool(transform);
    }
#endregion
}
