/*
 * Keeps one pooled instance of each hero prefab and tracks which one the player selected. The
 * index lives in the save data and is saved on every change, whether it comes from a shop pick or
 * a hero-select message. Init must run before GetCurrentHero, because it fills the instance table
 * in prefab order.
 */
using UnityEngine;
using System.Collections;

public class HeroesCollection : MonoBehaviour
{
	public int IndexHero 
	{
		get{ return SimpleSingelton<SaveDataFile>.Instance.Data.CurrentHero;}
		set
		{ 
			SimpleSingelton<SaveDataFile>.Instance.Data.CurrentHero = value; 
			SimpleSingelton<SaveDataFile>.Instance.Save();
		}
	}

	[SerializeField]
	private GameObject[] PrefabHeroes;

	private GameObject[] _tableHeroes;
	public int HeroTest;
	public void Init()
	{
		Messenger.AddListener<int>(ShopEvents.ItemPickedAndPlay, OnHeroPicked);
		Messenger.AddListener<int>(GameEvents.HeroSelect, OnHeroPicked);
		_tableHeroes = new GameObject[PrefabHeroes.Length];
		for (int i = 0; i < PrefabHeroes.Length; i++)
		{
			InstantiateHero(i);
		}
	}
	public void OnHeroPicked(int value)
	{
		IndexHero = value;
	}

	public IEnumerator Setup()
	{
		// Every hero goes back to the pool, and the caller then waits one frame.
		for (int i = 0; i < _tableHeroes.Length; i++)
		{
			var heroView = _tableHeroes[i].GetComponent<BasePoolUnit3D>();
			heroView.ReturnToPool();
		}
		
		yield return null;
	}

	void InstantiateHero(int i)
	{
		GameObject heroInstance = GameObject.Instantiate(PrefabHeroes[i]) as GameObject;
		_tableHeroes[i] = heroInstance;
		var heroView = heroInstance.GetComponent<BasePoolUnit3D>();
		heroView.StartSaveInPool(transform);
	}

	public GameObject GetCurrentHero()
	{
		return _tableHeroes[IndexHero];
	}

	public string GetCurrentNameHero()
	{
		// The name comes from the prefab, not from the instance, whose name Unity suffixes with
		// "(Clone)".
		return  PrefabHeroes[IndexHero].gameObject.name;
	}
}
