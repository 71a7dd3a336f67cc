/*
 * Runs the lottery portal. A cube enters the trigger either by being dragged in and held for
 * TIME_ENTER_CUBE seconds, or by arriving undragged, which pulls it in at once. StartMoveToCore
 * then locks the portal, stops dragging and starts MoveToCore. MoveToCore flies the cube to
 * finishPosition, then hides it and fires the hero or coin explosion. The sun light colour and
 * brightness follow each phase. Init must run once before Restore, and Restore resets the portal
 * for each new round.
 */
using UnityEngine;
using System.Collections;
using Utils;

public class PokemonOpen : MonoBehaviour 
{
	/// <summary>
	/// Seconds a dragged cube must stay inside the trigger before it is pulled in. The same value
	/// is the duration of the core's enter and exit animation.
	/// </summary>
	const float TIME_ENTER_CUBE = 0.5f;

	public Light sunPortal;
	public Color SunColorFirst;
	public Color SunColorEnter;
	[Range(0f,8f)]
	public float SunEnterPower = 1.2f;
	public Color SunGiftColorFirst;
	public Color SunGiftColorEnter;
	public GravityCoreView gravityCoreView;
	public GameObject samsara;
	public GameObject surpriseHero;
	public GameObject surpriseCoins;
	public UnityStandardAssets.Utility.DragRigidbody jointDrag;
	public CircularGravityForce.CircularGravity explosion;
	public ParticleSystem partsExplosion;
	public GameObject help;
	public Transform finishPosition;
	public float moveSpeed;
	public float rotateSpeed;

	Collider colliderTrig;
	Collider enterCube;
	bool _isCubeStartedEnter;
	bool _isOpen;
	bool _isHeroSurprise;
	bool isStartMove;
	float _timeCubeEnter;
	float sunIntensity;

	public bool isOpen {
		get { return _isOpen; }
	}

	public void Init ()
	{
		isStartMove = false;
		_isOpen = false;
		_isCubeStartedEnter = false;
		colliderTrig = GetComponent<Collider> ();

		partsExplosion.playOnAwake = false;

		partsExplosion.Stop ();
		partsExplosion.Clear ();
		explosion.enabled = false;

		surpriseHero.SetActive (false);
		surpriseCoins.SetActive (false);
        // The light's starting intensity is saved as the baseline that every later phase returns
        // to.
        sunIntensity = sunPortal.intensity;
	}
	public void Restore (bool isHeroSurprise)
	{
		_isCubeStartedEnter = false;
		isStartMove = false;

		_isHeroSurprise = isHeroSurprise;

		_isOpen = false;

		// Stops any MoveToCore or CloseAnimation left from the previous round, so it cannot hide
		// objects after the reset.
		StopAllCoroutines ();
		explosion.enabled = false;

		colliderTrig.enabled = true;
		jointDrag.DisableDrag ();
		jointDrag.enabled = true;

		surpriseHero.SetActive (false);
		surpriseCoins.SetActive (false);
		samsara.SetActive (true);

		sunPortal.color = _isHeroSurprise? SunColorFirst : SunGiftColorFirst;
		sunPortal.intensity = sunIntensity;
	}




	void OnTriggerEnter (Collider cubCollider)
	{
		// Once a cube is being pulled in, every other trigger event is ignored until Restore.
		if (isStartMove)
			return;

		if (isDragCube (cubCollider)) {
			_isCubeStartedEnter = true;
			_timeCubeEnter = 0f;
			gravityCoreView.StartEnterCube (TIME_ENTER_CUBE);
			sunPortal.intensity = SunEnterPower;
			sunPortal.color = _isHeroSurprise? SunColorEnter : SunGiftColorEnter;
			enterCube = cubCollider;
		}
		else {
			// A cube that is not being dragged, such as one thrown or falling, is taken
			// immediately with no hold time.
			StartMoveToCore (cubCollider);
		}

	}
	void OnTriggerStay(Collider cubCollider)
	{
		if (isStartMove)
			return;

		if (isDragCube (cubCollider)) {
			// Time is only counted after the enter step has started. A dragged cube that is inside
			// without having started, for example because dragging began inside the trigger,
			// starts it here. At 60 fps each frame adds about 0.0167 s, so the move begins on
			// about the 31st frame, once the total exceeds 0.5.
			if (_isCubeStartedEnter) {
				_timeCubeEnter += Time.deltaTime;
				if (_timeCubeEnter > TIME_ENTER_CUBE)
					StartMoveToCore (cubCollider);
			}
			else
				OnTriggerEnter (cubCollider);
		}
		else
		{
            // Releasing a cube during its hold still takes it in at once; a cube that never
            // started entering is ignored here.
            if (_isCubeStartedEnter)
            {
                _isCubeStartedEnter = false;
                StartMoveToCore(cubCollider);
            }
            return;
		}
	}
	void OnTriggerExit (Collider cubCollider)
	{
		// Only the cube that started the enter step can undo it.
		if (enterCube != cubCollider) //исключаем срабатывание чужих кубов
			return;
		
		_isCubeStartedEnter = false;
		gravityCoreView.StartExitCube (TIME_ENTER_CUBE);
		sunPortal.intensity = sunIntensity;
		sunPortal.color = _isHeroSurprise? SunColorFirst : SunGiftColorFirst;
	}

	bool isDragCube(Collider cubCollider)
	{
		// A collider counts as dragged only while the drag tool is active and holds this very
		// collider's Rigidbody.
		return jointDrag.IsDrag && jointDrag.Body == cubCollider.GetComponent<Rigidbody>();
	}

	void StartMoveToCore (Collider other)
	{
		isStartMove = true;
		// The trigger and the drag tool are switched off, and the body made kinematic, so that
		// neither physics nor the player can interfere with the scripted flight.
		colliderTrig.enabled = false;
		jointDrag.DisableDrag ();
		jointDrag.enabled = false;

		Rigidbody body = other.GetComponent<Rigidbody> ();
		body.isKinematic = true;

		_isOpen = true;

		StartCoroutine (MoveToCore (body));

		if (help.activeSelf)
			help.SetActive (false);
	}
	IEnumerator MoveToCore (Rigidbody body)
	{
		// The direction is computed once, so the cube flies in a straight line at moveSpeed units
		// per second. The spin is a fixed random rotation applied once per frame.
		Vector3 velocity = (finishPosition.position - body.position).normalized * moveSpeed;
		Quaternion rotateVelo = Quaternion.Euler (Random.rotation.eulerAngles * rotateSpeed);

		// The flight ends when the cube's z passes finishPosition's z. If it already starts there
		// or beyond, the loop is skipped and the explosion happens at once.
		while (finishPosition.position.z > body.position.z) 
		{
			body.MoveRotation (body.rotation * rotateVelo);
			body.MovePosition (body.position + velocity * Time.deltaTime);
			yield return null;
		}

		PokemonCub pokemonCub = body.gameObject.GetComponent<PokemonCub> ();
		// The PokemonCub is read before the object is deactivated and then passed to the
		// explosion.
		body.gameObject.SetActive (false);

		samsara.gameObject.SetActive (false);
		explosion.enabled = true;

		sunPortal.intensity = sunIntensity;
		sunPortal.color = _isHeroSurprise ? SunColorFirst : SunGiftColorFirst;

		if (_isHeroSurprise)
		{
			gravityCoreView.Explosion (surpriseHero, pokemonCub);
			AudioManager.Instance.Sounds.LotteryFinishHero.Play ();
		} else 
		{
			gravityCoreView.Explosion (surpriseCoins, pokemonCub);
			AudioManager.Instance.Sounds.LotteryFinishCoins.Play ();
		}

		partsExplosion.Play ();
	}

	public void Close (GameObject root)
	{
		StartCoroutine (CloseAnimation(root));
	}

	IEnumerator CloseAnimation(GameObject root)
	{
		surpriseHero.GetComponent<Animator> ().SetTrigger ("Close");
		surpriseCoins.GetComponent<Animator> ().SetTrigger ("Close");

		// Two frames pass after the Close triggers before root is deactivated.
		yield return new WaitForEndOfFrame ();

		yield return new WaitForEndOfFrame ();

		root.SetActive (false);
	}
}
