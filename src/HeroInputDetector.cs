/*
 * Turns raw touches into hero commands, using one of five control schemes picked from the saved
 * settings. Init measures the screen and builds every touch area once. Reset then points the
 * UpdateControl delegate at the matching scheme's handler, and Update runs that handler each frame
 * while input is enabled. Each handler ends up calling Move, which broadcasts OnHitMove with +1
 * (up) or -1 (down), or Fire, which broadcasts OnHitFire. Most handlers also broadcast press
 * events. The GameEvents.SetEnabledInputOfHero message switches input on and off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class HeroInputDetector : MonoBehaviour
{
	public enum ControlType
	{
		Swipe = 0,
		Tap = 1,
		SmartTap = 2,
		FollowTouch = 3,
		Gamepad = 4,
	}

	/// <summary>
	/// The scheme is stored in the save data rather than in a field. The setter calls Reset so the
	/// new handler takes effect at once.
	/// </summary>
	public ControlType Control
	{
		get { return SimpleSingelton<SaveDataFile>.Instance.Data.ControlType; }
		set
		{
			SimpleSingelton<SaveDataFile>.Instance.Data.ControlType = value;
			Reset();
		}
	}

	/// <summary>
	/// These anchors are fractions of screen height or width. For example, with a 1920x1080 screen
	/// the up and down buttons are each 540 px tall, the move column is about 634 px wide, and the
	/// pause strip is about 169 px tall.
	/// </summary>
	public const float UpAndDownButtonsAnchor  = 0.5f;
	public const float MoveAndFireButtonsAnchor = 0.33f;
	public const float PauseButtonAnchor = 0.15625f;
	private const int UpDirection = 1;
	private const int DownDirection = -1;

	private Vector2 _startFingerPosition;
	private Vector2 _finishFingerPosition;
	private int _startFingerId;


	/// <summary>
	/// Both radii are in pixels: a balance fraction multiplied by the screen height in Init.
	/// </summary>
	private float _swipeMinRadius;
	private float _tapSmartMinRadius;
	private Rect  _areaUpBtn;
	private Rect _areaDownBtn;
	private Rect _areaFireBtn;
	private Rect _areaPauseBtn;
	private Rect _areaSmartMove;
	private Rect _areaSmartDown;
	private Rect _areaSmartUp;
	private Rect _areaFollowTouchMove;
	private Rect _areaFollowTouchFire;

	/// <summary>
	/// These are the drawn sizes of the gamepad buttons. UpdateGamepad hit-tests against the larger
	/// *Real rectangles below instead.
	/// </summary>
	public static Rect AreaGamepadDownBtn;
	public static Rect AreaGamepadUpBtn;
	public static Rect AreaGamepadFireBtn;
	[HideInInspector]
	public Rect AreaGamepadDownBtnReal;
	[HideInInspector]
	public Rect AreaGamepadUpBtnReal;
	[HideInInspector]
	public Rect AreaGamepadFireBtnReal;
	/// <summary>
	/// Smart-tap memory: whether the last move went down, and where that tap was. CheckSmartBtn
	/// uses this to decide the direction of the next middle tap.
	/// </summary>
	private bool    _isFirstSmartTap;
	private bool    _lastSmartBtnIsDown;
	private Vector2 _lastSmartPos;
	private float _anchorSmartDown;
	private float _anchorSmartUp;
    private float _screenHeight;

    private Vector3 _touchPos;
	/// <summary>
	/// Stays null until Reset runs. Update calls it every frame once input is enabled.
	/// </summary>
	private System.Action UpdateControl;
	private Touch _touch;
	/// <summary>
	/// Starts disabled, so no touch is handled until a SetEnabledInputOfHero(true) message arrives.
	/// </summary>
	bool _isDisabled = true;

	public void Init()
	{
		_touchPos = new Vector3();
        _screenHeight = Screen.height;
        _isDisabled = true;
		Input.multiTouchEnabled = true;
		_swipeMinRadius	 = _screenHeight * SimpleSingelton<BalanceData>.Instance.InputDetector.SwipeMinRadius;
		_tapSmartMinRadius	 = _screenHeight * SimpleSingelton<BalanceData>.Instance.InputDetector.TapMinRadius;
        // Touch positions use a bottom-left origin, so y = 0 is the bottom edge. The pause strip
        // sits along the top. The down button is the lower half of the left column and the up
        // button the upper half. The fire area fills everything to the right of that column, below
        // the pause strip.
        _areaPauseBtn = new Rect(0, _screenHeight - _screenHeight * PauseButtonAnchor, Screen.width, _screenHeight * PauseButtonAnchor);
		_areaDownBtn = new Rect(0, 0, Screen.width * MoveAndFireButtonsAnchor, _screenHeight * UpAndDownButtonsAnchor);
        _areaUpBtn = new Rect(0, _screenHeight * UpAndDownButtonsAnchor, _areaDownBtn.width, _areaDownBtn.height);
        _areaFireBtn = new Rect(_areaDownBtn.width, 0, Screen.width - _areaDownBtn.width, _screenHeight - _areaPauseBtn.height);

		_areaSmartMove = new Rect(0, 0, _areaDownBtn.width, _screenHeight);
		// The smart down and up zones are strips 2r tall at the bottom and top of the left column,
		// where r is _tapSmartMinRadius.
		_areaSmartDown = new Rect(0, 0, _areaDownBtn.width, _tapSmartMinRadius*2f);
		_areaSmartUp = new Rect(0, _screenHeight -  _areaSmartDown.height, _areaDownBtn.width, _areaSmartDown.height);
        // These are normalized heights sent with a press from a strip. With H = 1000 and r = 50,
        // the down anchor is 100 * 2.5 / 1000 = 0.25 and the up anchor is (1000 - 200) / 1000 =
        // 0.8.
        _anchorSmartDown = _areaSmartDown.height * 2.5f/ _screenHeight;
        _anchorSmartUp = (-_areaSmartUp.height * 2f + _screenHeight) / _screenHeight;

		_areaFollowTouchMove = new Rect(0, 0, Screen.width / 2, _screenHeight);
		_areaFollowTouchFire = new Rect(Screen.width / 2, 0, Screen.width / 2, _areaFireBtn.height);

        // Gamepad buttons are 5r squares. With r = 50 the hit area for down spans x 0–512.5 and y
        // 0–250. Up spans y 250–750 at the same width, and fire starts at x 537.5.
        float width = _tapSmartMinRadius * 5;
        float height = _tapSmartMinRadius * 5;
		AreaGamepadDownBtn = new Rect(0, 0, width, height);
		AreaGamepadUpBtn = new Rect(0, height + _tapSmartMinRadius*0.5f, AreaGamepadDownBtn.width, AreaGamepadDownBtn.height);
        AreaGamepadFireBtn = new Rect(AreaGamepadDownBtn.width + _tapSmartMinRadius*0.5f, 0, Screen.width - AreaGamepadDownBtn.width, _screenHeight - _areaPauseBtn.height);
		AreaGamepadDownBtnReal = new Rect(0, 0, width * 2 + _tapSmartMinRadius * 0.25f, height);
		AreaGamepadUpBtnReal = new Rect(0, height , AreaGamepadDownBtnReal.width, height * 2);
		AreaGamepadFireBtnReal = new Rect(AreaGamepadDownBtnReal.width + _tapSmartMinRadius * 0.5f, 0, Screen.width - AreaGamepadDownBtnReal.width, _screenHeight - _areaPauseBtn.height);
        // Registered once per Init. The handler only toggles _isDisabled and never changes the
        // scheme.
        Messenger.AddListener<bool>(GameEvents.SetEnabledInputOfHero, SetActiveControlHero);
	}		


	/// <summary>
	/// Must run before input is enabled, because Update calls UpdateControl without a null check.
	/// It also clears the smart-tap memory, so the next smart middle tap picks its direction from
	/// the screen half it lands in. Unknown values leave the previous handler in place.
	/// </summary>
	public void Reset()
	{
		_isFirstSmartTap = true;
		switch (Control)
		{
			case ControlType.Swipe:
				UpdateControl = UpdateSwipe;
				break;
			case ControlType.Tap:
				UpdateControl = UpdateTap;
				break;
			case ControlType.SmartTap:
				UpdateControl = UpdateSmartTap;
				break;
			case ControlType.FollowTouch:
				UpdateControl = UpdateFollowTouch;
				break;
			case ControlType.Gamepad:
				UpdateControl = UpdateGamepad;
				break;
			default:
				break;
		}
	}

	void SetActiveControlHero(bool isEnabled)
	{
		// Setting this to -1 drops any swipe in progress, so a gesture that began before the
		// toggle cannot complete afterwards.
		_startFingerId = -1;
		if (isEnabled)
		{
			// Coroutines cannot start on an inactive object, so in that case the flag is cleared
			// directly. Otherwise the flag clears a frame later, so touches from the frame of the
			// toggle are not handled.
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(EnableControl());
			}
			else
			{
				_isDisabled = false;
			}
		}
		else
		{
			// Stopping coroutines cancels a pending EnableControl, so it cannot re-enable input
			// after this disable.
			StopAllCoroutines();
			_isDisabled = true;
		}
	}

	IEnumerator EnableControl()
	{
		yield return null;
		_isDisabled = false;
	}
	
	private void Update()
	{
		if (_isDisabled)
			return;

		UpdateControl();
	}

	private void UpdateSmartTap()
	{
		// Only touches in the Began phase count, so holding a finger never repeats a command.
		// Several fingers that begin in the same frame each act.
		for (int i = 0; i < Input.touches.Length; i++)
		{
			_touch = Input.touches[i];
			if (_touch.phase == TouchPhase.Began)
			{
				if (_areaSmartMove.Contains(_touch.position))
				{
					// A tap in the top or bottom strip always moves that way and resets the
					// direction memory to it.
					if (_areaSmartUp.Contains(_touch.position))
					{
						_lastSmartBtnIsDown = false;
						Move(UpDirection);
						_lastSmartPos = _touch.position;
						_isFirstSmartTap = false;
						Messenger.Broadcast(GameEvents.PressSmartUp, _anchorSmartUp);
					}
					else if (_areaSmartDown.Contains(_touch.position))
					{
						_lastSmartBtnIsDown = true;
						Move(DownDirection);
						_lastSmartPos = _touch.position;
						_isFirstSmartTap = false;
						Messenger.Broadcast(GameEvents.PressSmartDown, _anchorSmartDown);
					}
					else
					{
						// A tap between the strips moves in the direction CheckSmartBtn chooses.
						// The broadcast height is offset by r toward that direction: with r = 50
						// and H = 1000, a tap at y = 400 going down sends 0.45.
						CheckSmartBtn(_touch.position);
						if (_lastSmartBtnIsDown)
						{
							Move(DownDirection);
							Messenger.Broadcast(GameEvents.PressSmartDown, (_touch.position.y + _tapSmartMinRadius) / _screenHeight);
						}
						else
						{
							Move(UpDirection);
							Messenger.Broadcast(GameEvents.PressSmartUp, (_touch.position.y - _tapSmartMinRadius) / _screenHeight);
						}
					}
				}
				else if (_areaFireBtn.Contains(_touch.position))
				{
					Fire();
                    Messenger.Broadcast(GameEvents.PressFire);
				}
			}
		}
	}

	private void UpdateGamepad()
	{
		for (int i = 0; i < Input.touches.Length; i++)
		{
			_touch = Input.touches[i];
			if (_touch.phase == TouchPhase.Began)
			{
				if (AreaGamepadDownBtnReal.Contains(_touch.position))
				{
					Move(DownDirection);
					Messenger.Broadcast(GameEvents.PressDown);
				}
				else if (AreaGamepadUpBtnReal.Contains(_touch.position))
				{
					Move(UpDirection);
					Messenger.Broadcast(GameEvents.PressUp);
				}
				else if (AreaGamepadFireBtnReal.Contains(_touch.position))
				{
					Fire();
					Messenger.Broadcast(GameEvents.PressFire);
				}
			}
		}
	
	}

	private void UpdateTap()
	{
		for (int i = 0; i < Input.touches.Length; i++)
		{
			_touch = Input.touches[i];
			if (_touch.phase == TouchPhase.Began)
			{
				if (_areaDownBtn.Contains(_touch.position))
				{
					Move(DownDirection);
					Messenger.Broadcast(GameEvents.PressDown);
				}
				else if (_areaUpBtn.Contains(_touch.position))
				{
					Move(UpDirection);
					Messenger.Broadcast(GameEvents.PressUp);
				}
				else if (_areaFireBtn.Contains(_touch.position))
				{
					Fire();
					Messenger.Broadcast(GameEvents.PressFire);
				}
			}
		}
	}

	private void UpdateFollowTouch()
	{
		// Any phase inside the left half counts, so dragging streams positions every frame. Fire
		// needs a new touch in the right half, and unlike the other schemes it broadcasts no
		// PressFire.
		for (int i = 0; i < Input.touches.Length; i++)
		{
			_touch = Input.touches[i];
			if (_areaFollowTouchMove.Contains(_touch.position))
			{
				_touchPos.x = _touch.position.x;
				_touchPos.y = _touch.position.y;
				Messenger.Broadcast<Vector3>(GameEvents.OnMoveFollowTouch, _touchPos);
			}
			else if (_touch.phase == TouchPhase.Began && _areaFollowTouchFire.Contains(_touch.position))
			{
				Fire();
			}
		}
	
	}

	private void UpdateSwipe()
	{
		// One finger is tracked at a time. Each new touch replaces the tracked id and start point,
		// and a touch that begins in the pause strip is left untracked.
		for (int i = 0; i < Input.touches.Length; i++)
		{
			_touch = Input.touches[i];
			if (_touch.phase == TouchPhase.Began)
			{
				_startFingerId = _touch.fingerId;
				_startFingerPosition = _touch.position;
				if (_areaPauseBtn.Contains(_touch.position))
					_startFingerId = -1;
			}
			else if (_touch.phase == TouchPhase.Moved
			    && _startFingerId == _touch.fingerId)
			{
				_finishFingerPosition = _touch.position;
				CheckSwipe(false);
			}
			else if (_touch.phase == TouchPhase.Ended
			         && _startFingerId == _touch.fingerId)
			{
				_finishFingerPosition = _touch.position;
				CheckSwipe(true);
			}
		}
	}

	private void CheckSwipe(bool isFinishedSwipe)
	{
		// Decision rule with _swipeMinRadius = 50. A touch that ends less than 50 px from its
		// start vertically fires, as does any drag that goes further sideways than vertically and
		// beyond 50 px. A drag from (100, 100) to (110, 300) has |dy| = 200 > 50 and > 10, so it
		// moves up. Small drags in the Moved phase do nothing yet.
		float deltaY = _finishFingerPosition.y - _startFingerPosition.y;
		float deltaAbsY = Mathf.Abs(deltaY);
		float deltaAbsX = Mathf.Abs(_finishFingerPosition.x - _startFingerPosition.x);
		bool isTapFire = isFinishedSwipe && _swipeMinRadius > deltaAbsY;
			isTapFire |= deltaAbsX > deltaAbsY && deltaAbsX > _swipeMinRadius;

		if ( isTapFire )
		{
			Fire();
			// Clearing the id ends the gesture after its first action, so one swipe gives exactly
			// one fire or one move.
			_startFingerId = -1;
		}
		else if (deltaAbsY > _swipeMinRadius && deltaAbsY > deltaAbsX)
		{
			// This yields exactly +1 or -1, because deltaAbsY is nonzero on this branch.
			float direction = deltaY / deltaAbsY;
			_startFingerId = -1;
			Move((int)direction);
		}
	}

	private void CheckSmartBtn(Vector2 touchPos)
	{
		// The first middle tap goes down only if it lands in the lower half of the move column.
		// After that the direction flips only when a tap lands more than _swipeMinRadius above a
		// downward tap or below an upward one. For example, with a last tap at y = 300 going down
		// and a radius of 100, a tap at y = 500 turns the direction up, while a tap at y = 350
		// keeps it down.
		if (_isFirstSmartTap)
		{
			_lastSmartBtnIsDown = _areaDownBtn.Contains(touchPos);
		}
		else
		{
			float deltaY = touchPos.y - _lastSmartPos.y;
			float deltaAbsY = Mathf.Abs(deltaY);
			if (deltaAbsY > _swipeMinRadius)
			{
				bool isInverted = false;
				isInverted |= _lastSmartBtnIsDown && deltaY > 0;
				isInverted |= !_lastSmartBtnIsDown && deltaY < 0;
				if (isInverted)
					_lastSmartBtnIsDown = !_lastSmartBtnIsDown;
			}

		}
		_isFirstSmartTap = false;
		_lastSmartPos = touchPos;
	}

	void Fire()
	{
		Messenger.Broadcast(GameEvents.OnHitFire);
	}

	/// <summary>
	/// The direction is +1 for up and -1 for down. HeroMover.OnMove receives it and steps one road.
	/// </summary>
	void Move(int directionY)
	{
        AudioManager.Instance.Sounds.Turning.Play();
        Messenger.Broadcast(GameEvents.OnHitMove, directionY);
	}
}
