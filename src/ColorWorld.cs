/*
 * Recolors the shared game materials from a list of color schemes, one scheme at a time. Init
 * copies the inspector array into a private list and subscribes NextColorScheme to the road-count
 * change event. Setup must run after Init, because it shuffles that list and applies its first
 * allowed scheme instantly. Each later road-count change steps to the next allowed index, wrapping
 * to 0, and blends the materials toward that scheme over several frames. Schemes whose
 * IgnoreHeroesID contains the current hero's index are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColorWorld : MonoBehaviour
{
    private const string MainColor = "_MainColor";

    public int ElementScheme;

    /// <summary>
    /// Index into the shuffled _colorsScheme, not into ColorsScheme; only Setup and NextColorScheme
    /// set it.
    /// </summary>
    private int _currentScheme;

    public Material cubMaterial;
    public Material spikeMaterialNormal;
    public Material spikeMaterialGlow;
    public Material backgroundMaterial;
    public Material particlesBackMaterial;

    /// <summary>
    /// Length of a blend in frames; ChangeColors runs TransitionCountTicks + 1 frames, so 4 gives
    /// factors 0, 0.25, 0.5, 0.75 and 1.
    /// </summary>
    public int TransitionCountTicks;

    public HeroesCollection heroes;

    public ColorWorldInfo[] ColorsScheme;

    private List<ColorWorldInfo> _colorsScheme;

    public void Init()
    {
        Cube3D.MaterialNormal = spikeMaterialNormal;
        Cube3D.MaterialGlow = spikeMaterialGlow;

        // The array is copied into a list so that Setup's Shuffle reorders only this copy, and the
        // serialized array keeps the inspector order that SetColorToWorldEditor still reads.
        _colorsScheme = new List<ColorWorldInfo>(this.ColorsScheme.Length);

        for (int i = 0; i < this.ColorsScheme.Length; i++)
        {
            _colorsScheme.Add(this.ColorsScheme[i]);
        }

        Messenger.AddListener<int>(GameEvents.OnChangeCountRoads, NextColorScheme);
    }

    public IEnumerator Setup()
    {
        _colorsScheme.Shuffle();

        // An oldColor of -1 matches no index, so the only schemes skipped are those that ignore
        // the current hero, starting from the first entry of the shuffled list.
        _currentScheme = CheckColorIfIgnoreHero(0, -1);
        SetColorsToWorld(_currentScheme);
        yield return null;
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// countRoad is not used; each event advances by one scheme.
    /// </summary>
    private void NextColorScheme(int countRoad)
    {
        var oldColor = _currentScheme;

        var newColor = _currentScheme + 1;

        // After Init, ColorsScheme and _colorsScheme have the same length, so either one bounds
        // the index.
        if (newColor >= ColorsScheme.Length)
        {
            newColor = 0;
        }

        _currentScheme = CheckColorIfIgnoreHero(newColor, oldColor);

        StartCoroutine(ChangeColors(oldColor, _currentScheme));
    }

    /// <summary>
    /// Walks forward from newColor, wrapping past the end to 0, and returns the first index that is
    /// not oldColor and whose IgnoreHeroesID lacks the hero index. For example, with 3 schemes, old
    /// index 2 and scheme 0 ignoring the hero, it checks 0 and then returns 1.
    /// </summary>
    private int CheckColorIfIgnoreHero(int newColor, int oldColor)
    {
        var indexHero = heroes.IndexHero;

        while (true)
        {
            if (newColor != oldColor && Array.IndexOf(_colorsScheme[newColor].IgnoreHeroesID, indexHero) == -1)
            {
                return newColor;
            }

            newColor++;
            if (newColor >= ColorsScheme.Length)
            {
                newColor = 0;
            }
        }
    }

    private IEnumerator ChangeColors(int oldColor, int newColor)
    {
        // Both end colors are read once before the loop, so every frame of the blend runs between
        // the same fixed colors.
        var oldCub = _colorsScheme[oldColor].Cub;
        var oldSpike = _colorsScheme[oldColor].Spike;
        var oldSpikeBlink = _colorsScheme[oldColor].BlinkSpike;
        var oldBackground = _colorsScheme[oldColor].Background;
        var oldParticlesBack = _colorsScheme[oldColor].ParticlesBack;

        var newCub = _colorsScheme[newColor].Cub;
        var newSpike = _colorsScheme[newColor].Spike;
        var newSpikeBlink = _colorsScheme[newColor].BlinkSpike;
        var newBackground = _colorsScheme[newColor].Background;
        var newParticlesBack = _colorsScheme[newColor].ParticlesBack;

        var transitionFactor = 0f;
        // i runs up to TransitionCountTicks inclusive, so the last frame uses factor 1 and the
        // materials end exactly on the new scheme.
        for (var i = 0; i <= TransitionCountTicks; ++i)
        {
            transitionFactor = 1f * i / TransitionCountTicks;

            cubMaterial.SetColor(MainColor, Color.Lerp(oldCub, newCub, transitionFactor));
            spikeMaterialNormal.SetColor(MainColor, Color.Lerp(oldSpike, newSpike, transitionFactor));
            // The glow spike material shares the spike main color and also blends its own
            // "_BlinkColor".
            spikeMaterialGlow.SetColor(MainColor, Color.Lerp(oldSpike, newSpike, transitionFactor));
            spikeMaterialGlow.SetColor("_BlinkColor", Color.Lerp(oldSpikeBlink, newSpikeBlink, transitionFactor));
            backgroundMaterial.SetColor(MainColor, Color.Lerp(oldBackground, newBackground, transitionFactor));
            particlesBackMaterial.SetColor(MainColor, Color.Lerp(oldParticlesBack, newParticlesBack, transitionFactor));

            yield return null;
        }
    }

    private void SetColorsToWorld(int currentScheme)
    {
        cubMaterial.SetColor(MainColor, _colorsScheme[currentScheme].Cub);

        spikeMaterialNormal.SetColor(MainColor, _colorsScheme[currentScheme].Spike);

        spikeMaterialGlow.SetColor(MainColor, _colorsScheme[currentScheme].Spike);
        spikeMaterialGlow.SetColor("_BlinkColor", _colorsScheme[currentScheme].BlinkSpike);

        backgroundMaterial.SetColor(MainColor, _colorsScheme[currentScheme].Background);

        particlesBackMaterial.SetColor(MainColor, _colorsScheme[currentScheme].ParticlesBack);
    }

    /// <summary>
    /// Reads the inspector array directly, so it works before Init and uses inspector order; an
    /// index at or past the end is ignored.
    /// </summary>
    public void SetColorToWorldEditor(int currentScheme)
    {
        if (currentScheme >= ColorsScheme.Length)
        {
            return;
        }

        cubMaterial.SetColor(MainColor, ColorsScheme[currentScheme].Cub);
        spikeMaterialNormal.SetColor(MainColor, ColorsScheme[currentScheme].Spike);
        spikeMaterialGlow.SetColor(MainColor, ColorsScheme[currentScheme].Spike);
        spikeMaterialGlow.SetColor("_BlinkColor", ColorsScheme[currentScheme].BlinkSpike);
        backgroundMaterial.SetColor(MainColor, ColorsScheme[currentScheme].Background);
        particlesBackMaterial.SetColor(MainColor, ColorsScheme[currentScheme].ParticlesBack);
    }
}

[Serializable]
public class ColorWorldInfo
{
    public Color Cub = Color.white;
    public Color Spike = Color.white;
    public Color BlinkSpike = Color.white;
    public Color Background = Color.white;
    public Color ParticlesBack = Color.white;

    /// <summary>
    /// Hero indices compared with HeroesCollection.IndexHero; a scheme listing the current index is
    /// never picked while that hero is selected.
    /// </summary>
    public int[] IgnoreHeroesID;
}
