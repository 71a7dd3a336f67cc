/*
 * Holds a fixed set of hero objects, each carrying a HeroViewShop. It can switch their animators,
 * initialise them for the shop or the lottery, and show one hero at a time inside a given
 * container.
 */
using UnityEngine;

public class HeroesShop : MonoBehaviour 
{
	public GameObject[] Heroes;
	int _lastViewed = -1;

	/// <summary>
	/// The default of -1 matches no index, so every hero gets the value; for example, passing 2
	/// leaves hero 2 untouched.
	/// </summary>
	public void EnableAnimators (bool value, int notDisabledId = -1)
	{
		for (int i = 0; i < Heroes.Length; i++)
		if (i != notDisabledId)
		{
			Heroes[i].GetComponent<HeroViewShop>().Animator = value;
		}
	}

	public void InitHero ()
	{
		for (int i = 0; i < Heroes.Length; i++)
		{
			Heroes[i].GetComponent<HeroViewShop>().Init();
		}
	}

	public void InitHeroForLottery ()
	{
		for (int i = 0; i < Heroes.Length; i++)
		{
			Heroes[i].GetComponent<HeroViewShop>().InitLottery();
			Heroes[i].SetActive(false);
		}
	}

	public void ViewHeroLotteryAt (int id, Transform container)
	{
		// A value of -1 means no hero is shown yet. Otherwise the previous hero is hidden and
		// moved back under this object before the new one is placed.
		if (_lastViewed != -1)
		{

			Heroes[_lastViewed].SetActive(false);
			Heroes[_lastViewed].transform.SetParent(transform,false);
			Heroes[_lastViewed].GetComponent<HeroViewShop>().Restore();
		}

		// With worldPositionStays false, the hero keeps its local offset relative to the new
		// parent.
		Heroes[id].transform.SetParent(container,false);
		Heroes[id].GetComponent<HeroViewShop>().Shadow(0);
		Heroes[id].SetActive(true);

		_lastViewed = id;
	}
}
