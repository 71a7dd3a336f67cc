/*
 * Builds one shop Item per hero after HeroesShop.InitHero, using each hero's array index as its
 * item ID, as Shop.GetItemInfo expects, and passes the list to Shop.Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopManager : MonoBehaviour {

    public Shop.Shop ShopModul;
    public HeroesShop ShopHeroes;

    public void Init()
    {
        ShopHeroes.InitHero();
        var items = new List<Shop.Shop.Item>(ShopHeroes.Heroes.Length);
        for (int i = 0; i < ShopHeroes.Heroes.Length; i++)
        {
            items.Add(new Shop.Shop.Item(ShopHeroes.Heroes[i], i));
        }
        ShopModul.Init(items);
    }
}
