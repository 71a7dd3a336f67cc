using UnityEngine;

/// <summary>
/// Pool filled from several prefabs in turn. Free units are the inactive children of this
/// transform.
/// </summary>
public class MultyPool : MonoBehaviour, IInitCorotin
{
	// Префаб целевого объекта для пула
	[SerializeField]
    private GameObject[] _prefabs;

	// Кол-во целевых объектов
	[SerializeField]
    private int _size = 10;

#region Public

    public void Init()
    {
        for (int i = 0; i < _size; i++) {
            // The index picks prefabs round-robin. With 3 prefabs and size 10 the pool gets 4, 3
            // and 3 units.
            InstantiateUnit(i);
        }
    }

    // Возвращает свободный объект для использования
    public GameObject GetUnit()
    {
        if (transform.childCount == 0)
        {
            Debug.LogErrorFormat("You need increase pool of {0}", gameObject.name);
        }

        // Hands out the first child. A unit leaves the free list only when the caller reparents
        // it, so reparent before asking again.
        return transform.GetChild(0).gameObject;
    }

#endregion


#region Private

    // Создаем одну работоспособную единицу в пуле
    private void InstantiateUnit(int index)
    {
        // index % length cycles through the prefab array.
        GameObject unitGo = (GameObject)Instantiate(_prefabs[index % _prefabs.Length]);
        BasePoolUnit3D poolBase = unitGo.GetComponent<BasePoolUnit3D>();
        poolBase.StartSaveInPool(transform);
    }
#endregion
}
