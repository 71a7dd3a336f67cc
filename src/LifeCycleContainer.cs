/*
 * Collects the ILifeCycle components found on direct children when Init runs, then forwards Init,
 * show and close to them in child order. Subclasses such as screens and the screen root reuse this
 * fan-out.
 */
using System.Collections.Generic;
using UnityEngine;

public class LifeCycleContainer : MonoBehaviour, ILifeCycle {

    protected List<ILifeCycle> _lifeElements;

    private int _count;

    public virtual void Init()
    {
        _lifeElements = new List<ILifeCycle>(transform.childCount);
        ILifeCycle lifeElement;
        for (int i = 0; i < transform.childCount; i++)
        {
            // Only direct children are searched, not deeper descendants; a child without an
            // ILifeCycle component is skipped.
            lifeElement = transform.GetChild(i).gameObject.GetComponent<ILifeCycle>();
            if (lifeElement != null)
            {
                _lifeElements.Add(lifeElement);
            }
        }

        // _count is fixed here, so before Init the show and close loops run zero times, and
        // children added after Init are never reached.
        _count = _lifeElements.Count;
        for (int i = 0; i < _count; i++)
        {
            _lifeElements[i].Init();
        }
    }

    public virtual void WhenShowScreen()
    {
        for (int i = 0; i < _count; i++)
        {
            _lifeElements[i].WhenShowScreen();
        }
    }

    public virtual void WhenCloseScreen()
    {
        for (int i = 0; i < _count; i++)
        {
            _lifeElements[i].WhenCloseScreen();
        }
    }
}
