/*
 * Keeps the hero on a set of horizontal roads in world space and sets the y the hero should head
 * to. Init also initialises the input detector and listens for its OnHitMove steps and
 * OnMoveFollowTouch positions. Road heights are rebuilt by Setup and by OnChangeCountRoads. Every
 * change to the target goes through TargetRoadY, which notifies the Hero first.
 */
using UnityEngine;
using System.Collections;

public class HeroMover : MonoBehaviour
{
	private const float RadiusRoad = 0.5f;
	private const float DistanceBetweenRoads = 1f;

	[SerializeField] private HeroInputDetector _inputDetector;
	[SerializeField] private Camera _cameraMain;
	public bool IsLinkedTouch;
	private Hero _hero;

	private int ScreenHeight;


	/// <summary>
	/// Arrays for 2 to 5 roads are preallocated. _AllRoadsY points at the one in use.
	/// </summary>
	private float[] _2RoadsY = new float[2];
	private float[] _3RoadsY = new float[3];
	private float[] _4RoadsY = new float[4];
	private float[] _5RoadsY = new float[5];
	private float[] _AllRoadsY;
	private int _currentRoadId;
	private float _targetRoadY;
	public float TargetRoadY
	{
		get { return _targetRoadY; }
		// The hero is told about the new target before it is stored. Setup writes the field
		// directly, so the initial target sends no notification.
		set
		{
            _hero.OnHeroGotoNewTargetY(value);
            _targetRoadY = value;
		}
	}

	public void Init(Hero hero)
	{
		_hero = hero;
        _inputDetector.Init();
		Messenger.AddListener<int>(GameEvents.OnHitMove, OnMove);
		Messenger.AddListener<Vector3>(GameEvents.OnMoveFollowTouch, OnMoveFollowTouch);
        gameObject.SetActive(false);
	}

	public void Setup(int countRoads)
	{
        // The hero starts on the main road, for example index 1 of three roads at heights 0.5, 1.5
        // and 2.5.
        _currentRoadId = GetMainRoadIdFromCountRoads(countRoads);
        SetupRoadsY(countRoads, 0);
        _targetRoadY = _AllRoadsY[_currentRoadId];
        gameObject.SetActive(false);
	}

	public void Dispose()
	{
        gameObject.SetActive(false);
	}

    public IEnumerator StartGame()
    {
        gameObject.SetActive(true);
        while (!gameObject.activeInHierarchy) yield return null;
    }

	public void Die()
	{
        gameObject.SetActive(false);
	}

	void OnMoveFollowTouch(Vector3 mousePos)
	{
		// The screen point's z is used as its distance from the camera, so the touch is projected
		// to the depth of world z = 0 for a camera placed at negative z.
		mousePos.z = -_cameraMain.transform.position.z;
		_posFollowTouch = _cameraMain.ScreenToWorldPoint(mousePos);
		
		if (IsLinkedTouch)
		{
			// In linked mode the target follows the finger continuously, clamped to half a road
			// beyond the outer roads.
			var min = _AllRoadsY[0] - RadiusRoad;
			var max = _AllRoadsY[_AllRoadsY.Length - 1] + RadiusRoad;
			_posFollowTouch.y =  min <= _posFollowTouch.y ? _posFollowTouch.y : min;
			_posFollowTouch.y =  max >= _posFollowTouch.y ? _posFollowTouch.y : max;
			TargetRoadY = _posFollowTouch.y;
		}
		else
		{
			var lastId = _AllRoadsY.Length - 1;
			float pos, min, max;
			var isRoadEqual = false;
			// Otherwise the target snaps to the road whose band (y - 0.5, y + 0.5] holds the
			// touch, and the outer roads take everything beyond them. With roads at 0.5, 1.5 and
			// 2.5, a touch at y = 1.9 picks 1.5, and a touch at y = -3 picks 0.5.
			for (int i = 0; i <= lastId; i++)
			{
				pos = _AllRoadsY[i];
				min = pos - RadiusRoad;
				max = pos + RadiusRoad;
				isRoadEqual |= min < _posFollowTouch.y && _posFollowTouch.y <= max;
				isRoadEqual |= i == 0 && _posFollowTouch.y <= max;
				isRoadEqual |= i == lastId && min < _posFollowTouch.y;

				if (isRoadEqual)
				{
					_currentRoadId = i;
					break;
				}
			}
			TargetRoadY = _AllRoadsY[_currentRoadId];
		}	

	}

	private Vector3 _posFollowTouch;

	void OnMove(int directionY)
	{
		// Steps one road and clamps to the first or last road, so a move past an edge keeps the
		// hero where it is.
		_currentRoadId = _currentRoadId + directionY;
		_currentRoadId =  0 <= _currentRoadId ?_currentRoadId : 0;
		_currentRoadId =  _AllRoadsY.Length > _currentRoadId ?_currentRoadId : _AllRoadsY.Length-1;
		TargetRoadY = _AllRoadsY[_currentRoadId];
	}

	public float OnChangeCountRoads(int countRoads)
	{
		_currentRoadId = GetMainRoadIdFromCountRoads(countRoads);

		// The roads are shifted so the new main road lands on the current target. For a target of
		// 1.5 and a change to 5 roads, the main index is 2 and the offset is -0.5 - 0.5 = -1. The
		// roads become -0.5, 0.5, 1.5, 2.5 and 3.5, with road 2 at 1.5.
		var offsetOldMain = _targetRoadY - _currentRoadId * DistanceBetweenRoads;
		var offsetRoadMid = offsetOldMain - 0.5f;
		
		SetupRoadsY(countRoads, offsetRoadMid);

		return offsetRoadMid;
	}

	private void SetupRoadsY(int countRoads, float offsetY)
	{
		switch (countRoads)
		{
			case 2:
				_AllRoadsY = _2RoadsY;
				break;
			case 3:
				_AllRoadsY = _3RoadsY;
				break;
			case 4:
				_AllRoadsY = _4RoadsY;
				break;
			case 5:
				_AllRoadsY = _5RoadsY;
				break;
			default:
				break;
		}
		for (int i = 0; i < countRoads; i++)
		{
			// Roads are one unit apart, the first sits at 0.5 + offsetY, and each one is half a
			// unit wide either side.
			_AllRoadsY[i] = i * DistanceBetweenRoads + 0.5f + offsetY;
		}
	}

	int GetMainRoadIdFromCountRoads(int countRoads)
	{
		var mainId = 0;
		switch (countRoads)
		{
			case 2:
				mainId = 0;
				break;
			case 3:
				mainId = 1;
				break;
			case 4:
				mainId = 1;
				break;
			case 5:
				mainId = 2;
				break;
			default:
				mainId = 0;
				break;
		}
		return mainId;
	}
}
