/*
 * Builds lookup tables of cards and rounds from a scene hierarchy, then hands out random cards and
 * round arrays by difficulty. Init must run first. It walks AllCards for CardElement components,
 * numbers the cards and groups them by difficulty and element. It then reads the three round
 * arrays from the RoundSetup on the same object. GetCard and GetRounds only read these tables.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseDataCards : MonoBehaviour
{
    public GameObject AllCards;

    private Dictionary<string, List<CardInfo>> _tableCards;
    private Dictionary<string, StageElementOfRoundInfo[]> _tableRounds;

    public CardInfo.DifficultyCardType GetEditorDifficulty()
    {
        return AllCards.GetComponent<RoundSetup>().Start;
    }

    List<CardInfo> _arrInitAllCards;

    public void Init()
    {
        int id = 0;
        _arrInitAllCards = new List<CardInfo>();
        // AddInitCard fills _arrInitAllCards depth-first, so the IDs below follow hierarchy order
        // starting at 0.
        AddInitCard(AllCards);

        _tableCards = new Dictionary<string, List<CardInfo>>();
        CardInfo card;
        for (int i = 0; i < _arrInitAllCards.Count; i++)
        {
            card = _arrInitAllCards[i];
            string key = GetKey(card.Difficulty, card.Element);
            if (!_tableCards.ContainsKey(key))
            {
                _tableCards.Add(key, new List<CardInfo>());
            }
            // IDs are unique across all groups; BaseDataLevel compares them to avoid picking the
            // same card twice in a row.
            card.ID = id++;
            _tableCards[key].Add(card);
        }


        _tableRounds = new Dictionary<string, StageElementOfRoundInfo[]>();
        RoundSetup setup = AllCards.GetComponent<RoundSetup>();

        _tableRounds.Add(CardInfo.DifficultyCardType.Casual.ToString(), setup.CasualRound);
        _tableRounds.Add(CardInfo.DifficultyCardType.Midcore.ToString(), setup.MidcoreRound);
        _tableRounds.Add(CardInfo.DifficultyCardType.Hardcore.ToString(), setup.HardcoreRound);

        foreach (var pair in _tableRounds)
        {
            for (int i = 0; i < pair.Value.Length; i++)
            {
                // Each round is given its index within its difficulty's array.
                pair.Value[i].Init(i);
            }
        }
    }

    public StageElementOfRoundInfo[] GetRounds(CardInfo.DifficultyCardType difficulty)
    {
        return _tableRounds[difficulty.ToString()];
    }

    public CardInfo GetCard(CardInfo.DifficultyCardType difficulty, int stage)
    {
        string key = GetKey(difficulty, stage);

        var cards = _tableCards[key];
        // Random.Range with ints excludes the upper bound, so any card in the group can be picked;
        // a difficulty and stage pair with no cards throws KeyNotFoundException.
        return cards[Random.Range(0, cards.Count)];
    }

    void AddInitCard(GameObject container)
    {
        CardElement card = container.GetComponent<CardElement>();

        // An object holding a CardElement is treated as a leaf, and its children are not searched.
        if (card == null && container.transform.childCount > 0)
        {
            for (int i = 0; i < container.transform.childCount; i++)
            {
                GameObject child = container.transform.GetChild(i).gameObject;
                AddInitCard(child);
            }
        }
        else if (card != null)
        {
            _arrInitAllCards.Add(card.GetInfo());
        }
    }

    private string GetKey(CardInfo.DifficultyCardType difficulty, int stage)
    {
        // For example, Midcore with stage 2 gives "Midcore_2".
        return string.Format("{0}_{1}", difficulty.ToString(), stage.ToString());
    }
}
