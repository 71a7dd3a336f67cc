/*
 * Pools the fractured hero models and remembers the last one prepared or exploded, so Dispose
 * resets that one.
 */
using UnityEngine;

public class HeroesCollectionFractured : MonoBehaviour
{
	[SerializeField]
	private HeroFractured[] HeroesFractured;
	
	private GameObject DisolveParticles;

	int _currentHero;

	public void Init()
	{
		for (int i = 0; i < HeroesFractured.Length; i++)
		{
			HeroesFractured[i].StartSaveInPool(transform);
		}
	}

	public HeroFractured Prepare(int indexHero)
	{
		_currentHero = indexHero;
		var currentHero = HeroesFractured[indexHero];
		currentHero.Prepare();
		return currentHero;
	}

	public void Explode(int indexHero, Vector3 heroPosition)
	{
		_currentHero = indexHero;
		HeroesFractured[indexHero].Explode(heroPosition);
	}

	public void Dispose()
	{
		HeroesFractured[_currentHero].Setup();
	}
}
