using System;
using System.Collections.Generic;

/// <summary>
/// One round of a difficulty: hero speed, the road counts to pick from and how many cards it plays.
/// </summary>
[Serializable]
public class StageElementOfRoundInfo
{
    public float Velocity;
    public List<int> SelectedRoads;
    public int CountCards;

    private int _elementStage;

    /// <summary>
    /// The round's index in its difficulty list; cards with this Element are played in it.
    /// </summary>
    public int ElementStage
    {
        get { return _elementStage; }
    }

    public void Init(int index)
    {
        _elementStage = index;
    }
}
