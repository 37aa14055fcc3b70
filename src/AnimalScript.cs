/*
 * Drives one creature in a pen. Init loads its sprites and must supply the Animal before the first
 * Update, which reads the animal's biome every frame. Update animates breathing or hopping, eye
 * glances, water bobbing and surface sway, starts random walks to points inside positionArea, and
 * polls single-touch dragging. When a drag ends, CheckPairing looks for the closest overlapping
 * sibling and asks the biome to pair the two. The static selectedGO is shared by every instance,
 * so only one animal can be held at a time.
 */
using UnityEngine;
using Scripts.Data;

public class AnimalScript : MonoBehaviour {
	public GameObject pivot;
	public GameObject offset;
	public GameObject view;
	public GameObject eyes;
	public GameObject femaleMarker;
	public GameObject maleMarker;

	static float breathSpeed = 7f;
	static float breathAmplitude = 0.02f;
	static float movementAnimSpeed = 20f;
	static float movementAmplitude = 0.15f;
	static Vector2 eyesOffset = new Vector2(0.4f, 0.5f);
	static float eyesChangePosChance = 0.01f;
	static float eyesChangePosSmooth = 3f;
	/// <summary>
	/// Walk targets are drawn uniformly from this rect and compared with localPosition, so it is in
	/// parent-local units: x from -4 to 4, y from 2 to 6.5.
	/// </summary>
	public static Rect positionArea = new Rect (-4, 2, 8, 4.5f);

	private static GameObject selectedGO = null;

	Vector2 eyesTargetPosition = new Vector2(0, 0);

	float phase;
	BoxCollider2D _boxCollider;
	BoxCollider2D _parentBoxCollider;

	Animal _animal;

	bool bDontMove = false;
	bool bDrag = false;

	/// <summary>
	/// Offset from the view to the root, captured in Start; adding it to the pointer keeps the
	/// grabbed point under the finger.
	/// </summary>
	Vector3 deltaPosThisAndView;
	bool isMoving;
	Vector3 targetPosition;
	float targetRotation;
	Vector3 offsetDefaultPos;

	public Animal animal { get { return _animal; } }
	public BoxCollider2D boxCollider { get { return _boxCollider; } }

	public void Init(Animal animal)
	{
		_animal = animal;

		// Update rebuilds the offset position from this value every frame, so bob and hop heights
		// never accumulate.
		offsetDefaultPos = offset.transform.localPosition;

		femaleMarker.SetActive(animal.eGender == EGender.FEMALE);
		maleMarker.SetActive(false);

		view.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Animals No Eyes/" + animal.biome.id + "." + animal.viewVariationId);
		eyes.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Animals Eyes/" + animal.biome.id + "." + animal.viewVariationId);

		RefreshSortingOrder();
	}

	void RefreshSortingOrder()
	{
		// Higher on screen means a lower order, so lower animals draw in front: y = 1.5 gives 1000
		// - 150 + 100 = 950, and y = -2 gives 1300.
		SetSortingOrder(1000 - Mathf.RoundToInt(transform.position.y * 100f) + 100);
	}

	void SetSortingOrder(int orderIndex)
	{
		foreach (SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>())
			renderer.sortingOrder = orderIndex;
	}

	void Start ()
	{
		// A random start phase keeps animals from breathing in step.
		phase = UnityEngine.Random.Range (0f, 99f);
		_boxCollider = view.GetComponent<BoxCollider2D> ();
		_parentBoxCollider = transform.parent.GetComponent<BoxCollider2D> ();
		deltaPosThisAndView = transform.position - view.transform.position;
	}

	void Update ()
	{
		phase += Time.deltaTime;
			
		// The chance is scaled by deltaTime × 60, which gives about 1% per frame at 60 fps.
		// Range(0, 6) yields 0 to 5, so 0 and 5 both fall to the centred default.
		if (Random.Range (0, 1f) < eyesChangePosChance * Time.deltaTime * 60f) {
			switch (Random.Range (0, 6)) {
			case 1:
				eyesTargetPosition = new Vector2 (eyesOffset.x, 0);
				break;
			case 2:
				eyesTargetPosition = new Vector2 (-eyesOffset.x, 0);
				break;
			case 3:
				eyesTargetPosition = new Vector2 (0, eyesOffset.y);
				break;
			case 4:
				eyesTargetPosition = new Vector2 (0, -eyesOffset.y);
				break;
			default:
				eyesTargetPosition = Vector2.zero;
				break;
			}
		}

		Vector3 eyeNewPos = new Vector3 (0f, 0f, eyes.transform.localPosition.z);
		Transform eyeTransform = eyes.transform;
		// Each frame closes a quarter of the gap, since (old × 3 + target) / 4. Moving from 0
		// toward 0.4 gives 0.1, then 0.175.
		eyeNewPos.x = (eyeTransform.localPosition.x * eyesChangePosSmooth + eyesTargetPosition.x * 1) / (eyesChangePosSmooth + 1);
		eyeNewPos.y = (eyeTransform.localPosition.y * eyesChangePosSmooth + eyesTargetPosition.y * 1) / (eyesChangePosSmooth + 1);
		eyeTransform.localPosition = eyeNewPos;

		Vector3 pivotScale = new Vector3 (1f, 1f, 1f);
		Vector3 offsetPos = new Vector3(offsetDefaultPos.x, offsetDefaultPos.y, offsetDefaultPos.z);

		if (isMoving && animal.biome.environment == EBiomeEnvironment.SURFACE) {
			// The x and y scales swing in opposite directions, so the body squashes and stretches.
			pivotScale.x = 1f + Mathf.Sin (phase * movementAnimSpeed) * movementAmplitude;
			pivotScale.y = 1f - Mathf.Sin (phase * movementAnimSpeed) * movementAmplitude;
			float distanceFromTarget = Vector3.Distance (transform.localPosition, targetPosition);
			// |sin| at half speed gives repeated hops up to 0.75 high. Below a distance of 2 they
			// are damped by 1 - (1 - d/2)²: d = 1 gives 0.75, and d = 0 gives 0.
			offsetPos.y += Mathf.Abs(Mathf.Sin (phase * movementAnimSpeed / 2f - Mathf.PI / 10f)) * 0.75f * (1f - Mathf.Pow (1f - (distanceFromTarget < 2f ? distanceFromTarget / 2f : 1f), 2f));
		} else {
			pivotScale.x = 1f + Mathf.Sin (phase * breathSpeed) * breathAmplitude;
			pivotScale.y = 1f - Mathf.Sin (phase * breathSpeed) * breathAmplitude;
		}

		if (animal.biome.environment == EBiomeEnvironment.WATER) {
			offsetPos.y += Mathf.Sin (phase * 2f) * 0.5f;
		}
		if (animal.biome.environment == EBiomeEnvironment.SURFACE) {
			transform.localEulerAngles = new Vector3 (0, 0, Mathf.Sin (phase * 1f) * 10);
		}

		pivot.transform.localScale = pivotScale;
		offset.transform.localPosition = offsetPos;

		// Idle animals start a walk with probability deltaTime / 8 per frame, about once every 8
		// seconds. A surface phase reset makes the hop begin at sin(0).
		if (!isMoving && Random.Range (0f, 1f) < Time.deltaTime / 8f && !TutorialPairingScript.inProgress) {
			if (animal.biome.environment == EBiomeEnvironment.SURFACE)
				phase = 0f;
			isMoving = true;
			targetPosition = new Vector3 (Random.Range (positionArea.xMin, positionArea.xMax), Random.Range (positionArea.yMin, positionArea.yMax), 0);
		}

		if (isMoving && !bDrag) {
			float distance = Vector3.Distance (transform.localPosition, targetPosition);
			if (distance < 0.01f) {
				transform.localPosition = targetPosition;
				isMoving = false;
			} else {
				// The speed weights the current position, so each step covers 1/(speed+1) of the
				// gap. At d = 1 and 60 fps, speed is 1 + round(24) = 25 and the step is 1/26. For
				// large d this works out to roughly 2.5 units per second at any frame rate. Near d
				// = 0.01, speed drops to 1 and each step halves the gap.
				float speed = 1 + Mathf.Round (distance / 0.5f * 10 / Time.deltaTime / 50f);
				Vector3 newPos = new Vector3 ();
				newPos.x = (transform.localPosition.x * speed + targetPosition.x) / (speed + 1);
				newPos.y = (transform.localPosition.y * speed + targetPosition.y) / (speed + 1);
				newPos.z = transform.localPosition.z;
				transform.localPosition = newPos;

				RefreshSortingOrder();
			}
		}

		updateTouches ();
	}

	void CheckPairing()
	{
		// A distance of -1 marks that no candidate has been found yet. The nearest sibling by
		// world distance whose view bounds intersect this one wins.
		AnimalScript pairAnimal = null;
		float distance = -1;
		foreach (Transform sibling in this.transform.parent) {
			if (sibling != this.transform && sibling.gameObject.tag == "animal") {
				AnimalScript script = sibling.GetComponent<AnimalScript> ();
				if (script != null && this._boxCollider != null) {
					if (_boxCollider.bounds.Intersects (script._boxCollider.bounds)) {
						var siblingDistance = Vector2.Distance (this.transform.position, script.transform.position);
						if (distance == -1 || distance > siblingDistance) {
							pairAnimal = script;
							distance = siblingDistance;
						}
					}
				}
			}
		}

		if (pairAnimal != null) {
			PairingResult result = animal.biome.Paring (_animal, pairAnimal.animal);

			// World midpoint of the pair, used for both the effect and the bonus popup.
			Vector3 pos = new Vector3((this.transform.position.x + pairAnimal.transform.position.x) / 2, (this.transform.position.y + pairAnimal.transform.position.y) / 2, 0);

			string pairFXPrefabName = "Prefabs/PairFX";

			if (result.eResult == EPairingResult.HOMOSEX) {
				pairFXPrefabName = "Prefabs/GayFX";
				AudioController.PlaySound ("error", 0.5f);
			} else if (result.eResult == EPairingResult.MUTATION) {
				AudioController.PlaySound ("magic-3", 0.5f);
			} else if (result.eResult == EPairingResult.BONUS) {
				AudioController.PlaySound ("magic-4", 0.5f);
				string bonusVisualizerName = string.Empty;
				switch (result.eBonus) {
				case EPairingBonus.COINS:
					bonusVisualizerName = "money";
					break;
				case EPairingBonus.RUBY:
					bonusVisualizerName = "ruby";
					break;
				case EPairingBonus.MUTAGEN:
					bonusVisualizerName = "gen";
					break;
				}
				// Viewport 0–1 is turned into pixels and then rescaled to a 1080-unit width. On a
				// 2160-pixel-wide screen, x 0.5 becomes 1080 px and then 540.
				Vector3 uipos = Camera.main.WorldToViewportPoint(pos);
				uipos.x *= Camera.main.pixelWidth;
				uipos.y *= Camera.main.pixelHeight;

				uipos *= 1080f / Camera.main.pixelWidth;

				GameObject uiProfitVisualizerGO = GameObject.Instantiate (Resources.Load ("UI/Prefabs/Profil Visualizer (" + bonusVisualizerName + ")") as GameObject);
				uiProfitVisualizerGO.GetComponent<RectTransform> ().SetParent (GameObject.Find ("Effects Container").transform, false);

				uiProfitVisualizerGO.GetComponent<RectTransform> ().anchoredPosition = uipos;

				uiProfitVisualizerGO.GetComponent<ProfitVisualizerScript>().Init(result.bonusValue);
			}

			// PairFX is the default effect; only a HOMOSEX result swaps the prefab. The effect is
			// parented to the pen and placed at the midpoint.
			GameObject pairFX = GameObject.Instantiate (Resources.Load (pairFXPrefabName) as GameObject);
			pairFX.transform.SetParent (this.transform.parent, false);
			pairFX.transform.position = pos;
		}
	}

	void updateMouse()
	{
		if (Input.GetMouseButton (0)) {
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			mousePosition.z = transform.position.z;
			if (_parentBoxCollider.OverlapPoint (mousePosition) && _boxCollider.OverlapPoint (mousePosition)) {
				if (selectedGO == gameObject || selectedGO == null) {
					selectedGO = gameObject;
					bDrag = true;
					isMoving = false;
				}
			}

			if (selectedGO == gameObject) {
				transform.position = mousePosition + deltaPosThisAndView;
			}
		} else if (Input.GetMouseButtonUp (0) && selectedGO == gameObject) {
			CheckPairing ();
			selectedGO = null;
			bDrag = false;
		}
	}

	void updateTouches()
	{
		// Frames with zero or several touches are ignored entirely.
		if (Input.touchCount == 1) {
			Touch touch = Input.GetTouch (0);

			Vector3 touchPosition = Camera.main.ScreenToWorldPoint (touch.position);
			// The depth is forced to this animal's z, so OverlapPoint and the dragged position
			// stay on its plane.
			touchPosition.z = transform.position.z;

			if (_parentBoxCollider.OverlapPoint (touchPosition)) {

				// A grab needs the touch inside both the pen and this animal, with nothing already
				// held, and it begins only on TouchPhase.Began.
				if (_boxCollider.OverlapPoint (touchPosition) && selectedGO == null) {
					bDontMove = true;

					switch (touch.phase) {
					case TouchPhase.Began:
						selectedGO = gameObject;
						bDrag = true;
						isMoving = false;
						break;
					}
				}

				// Following happens only on Moved frames while the touch stays inside the pen, so
				// dragging outside it leaves the animal in place.
				if (touch.phase == TouchPhase.Moved && bDrag && (selectedGO == gameObject)) {
					transform.position = touchPosition + deltaPosThisAndView;
				}
			}

			// A release anywhere, even outside the pen, runs pairing and frees the selection.
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				if (selectedGO == gameObject) {
					CheckPairing ();
					selectedGO = null;
					bDrag = false;
					bDontMove = false;
				}
			}
		}
	}
}
