/*
 * Looks up the nearest HeroView among the parents on Awake and stores it.
 */
using UnityEngine;

public class HeroAnimEventBridge : MonoBehaviour
{
    private HeroView _parentHero;
    
    void Awake()
    {
         _parentHero = transform.GetComponentInParent<HeroView>();
    }
}
