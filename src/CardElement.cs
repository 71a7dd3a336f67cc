/*
 * Holds one card's settings from the inspector: difficulty, element index, tunnel and relax
 * weights, pickup weights, wait times and segment difficulties. GetInfo copies them into a new
 * CardInfo in constructor order.
 */
using System;
using UnityEngine;

using SegmentType = SegmentInfo.DifficultySegmentType;
using CardType = CardInfo.DifficultyCardType;

public class CardElement : MonoBehaviour {

    public CardType Difficulty;

    public int Element;

    [Range(0, 1)]
    public float Tunnel;
    [Range(0, 1)]
    public float Relax;

    public float FireballWait;
    public float ShieldWait;

    [Range(0f, 1f)]
    public float Coins;
    [Range(0f, 1f)]
    public float Fireball;
    [Range(0f, 1f)]
    public float Shield;

    public SegmentType[] Segments;

    public CardInfo GetInfo() {
        return new CardInfo(Difficulty, Element, Tunnel, Relax, Segments, Coins, Fireball, Shield, FireballWait, ShieldWait);
    }
}
