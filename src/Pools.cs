/*
 * Calls Init on each direct child that has an IInitCorotin component, in child order; children
 * without one are skipped.
 */
using UnityEngine;

public class Pools : MonoBehaviour, IInitCorotin
{
    public void Init()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            IInitCorotin initPool = transform.GetChild(i).gameObject.GetComponent<IInitCorotin>();

            if (initPool != null)
            {
				initPool.Init();
            }
        }
    }
}
