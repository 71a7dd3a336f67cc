/*
 * Drives every PokemonCub found among this object's direct children as one group: Init, Begin,
 * Restore and disabling are applied to each cube in turn.
 */
using UnityEngine;

public class PokemonCubes :  MonoBehaviour
{
	PokemonCub[] pokemonCubes;

	public void Init ()
	{
		pokemonCubes = new PokemonCub[transform.childCount];
		for (int i = 0; i < transform.childCount; i++)
		{
			// Every direct child needs a PokemonCub; a missing one leaves null in the array and
			// its Init call throws.
			pokemonCubes[i] = transform.GetChild (i).gameObject.GetComponent<PokemonCub>();
			pokemonCubes[i].Init ();
		}
			
	}
	public void Restore ()
	{
		for (int i = 0; i < pokemonCubes.Length; i++)
			pokemonCubes[i].Restore ();
	}
	public void DisablePhysic(PokemonCub exception)
	{
		for (int i = 0; i < pokemonCubes.Length; i++)
		{
			// Passing null matches no cube, so every cube is deactivated.
			if (exception != pokemonCubes [i])
				pokemonCubes[i].DisablePhysic();
		}
	}
	public void Begin ()
	{
		for (int i = 0; i < pokemonCubes.Length; i++) 
			pokemonCubes [i].Begin ();
	}
}
