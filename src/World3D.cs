/*
 * Runs the 3D world's lifecycle for RootLauncher. Init initializes level data, hero, pools,
 * spawner, camera and colors across several frames. Setup builds a level and hands its starting
 * road count to the spawner, hero and camera in turn, before colors and segments. Dispose tears
 * the round down, and StartGame starts the hero and then the camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class World3D : MonoBehaviour
{
    [SerializeField]
    private BaseDataLevel _baseDataLevel;
    [SerializeField]
    private Pools _pools;
    [SerializeField]
    private Spawner _spawner;
    [SerializeField]
    private SegmentMaker _segmentMaker;
    [SerializeField]
    private Hero _hero;
    [SerializeField]
    private FollowerCamera _followerCamera;
    [SerializeField]
    private ColorWorld _color;

    /// <summary>
    /// Starts true, so a Dispose before the first Setup does nothing; Setup clears it and Dispose
    /// sets it again, which makes repeated Dispose calls no-ops.
    /// </summary>
    private bool _isDisposed = true;

    public IEnumerator Init()
    {
        _isDisposed = true;

        _baseDataLevel.Init();

        yield return null;

        _hero.Init();

        yield return null;

        _pools.Init();

        yield return null;

        _spawner.Init();

        _followerCamera.Init();

        _color.Init();
    }

    public IEnumerator Setup()
    {
        _isDisposed = false;

        int firstCountRoads = _segmentMaker.CreateLevel();

        yield return StartCoroutine(_spawner.Setup(firstCountRoads));

        HeroSetupInfo heroSetupInfo = new HeroSetupInfo(firstCountRoads);
        yield return StartCoroutine(_hero.Setup(heroSetupInfo));

        yield return StartCoroutine(_followerCamera.Setup(firstCountRoads));

        yield return StartCoroutine(_color.Setup());

        yield return StartCoroutine(_segmentMaker.Setup());
    }
    
    public void Dispose()
    {
        if (_isDisposed)
        {
            return;
        }

        _isDisposed = true;

        _hero.Dispose();
        _followerCamera.Dispose();
        _segmentMaker.Dispose();
        _spawner.Dispose();
    }

    public IEnumerator StartGame(bool isQuickStart)
    {
        yield return StartCoroutine(_hero.StartGame(isQuickStart));
        yield return StartCoroutine(_followerCamera.StartGame());
    }
}
