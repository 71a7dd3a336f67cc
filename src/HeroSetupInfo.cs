/*
 * Carries the road count that a hero is set up with.
 */
using UnityEngine;

public struct HeroSetupInfo
{
	public int CountRoads;

	public HeroSetupInfo(int countRoads)
	{
		CountRoads = countRoads;
	}
}
