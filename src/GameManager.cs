/*
 * Runs the ice crusher. DispenseIceCubes sets how many big cubes to drop, then Update spawns them
 * one at a time as children of this object. A strong shake replaces each big cube with medium and
 * small pieces. FixedUpdate points 2D gravity along the device tilt, except while a smoothie glass
 * still waits for cubes, when gravity points straight down. After a short delay the background,
 * push button and glass fade in and then stay visible.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	const float k_Gravity = 50.0f;
	const double k_BreakAcceleration = 2.5;

	public enum IceCrusherMode
	{
		Naked,
		Smoothie
	}

	public enum IceCrusherSmoothieAnimationState
	{
		DispenseStarted,
		DispenseFinished
	}

	[SerializeField]
	public AudioClip[] blinkSounds;

	[SerializeField]
	private AudioClip[] shakeSoundsBig;

	[SerializeField]
	private AudioClip[] shakeSoundsSmall;

	[SerializeField]
	public AudioClip[] leaveSounds;

	/// <summary>
	/// Seconds until the next cube may spawn; it keeps dropping below zero while idle, so the first
	/// cube after a press appears on the next frame.
	/// </summary>
	float timeLeft;
	/// <summary>
	/// Big cubes still to dispense; DispenseIceCubes overwrites it, so a press during dispensing
	/// restarts the count instead of adding to it.
	/// </summary>
	int iceCubesLeft;

	Sprite[] iceCubeSpritesBig;
	Sprite[] iceCubeSpritesMedium;
	Sprite[] iceCubeSpritesSmall;

	public int smoothieID = -1;
	Sprite smoothieSprite;
	GameObject smoothie;

	[SerializeField]
	private GameObject IceCubePrefab;

	[SerializeField]
	private Transform spawnPoint;

	[SerializeField]
	private GameObject smoothiePrefab;

	[SerializeField]
	public GameObject drinkButton;

	[SerializeField]
	public GameObject background;

	[SerializeField]
	public GameObject pushButton;

	public AudioSource audioSource;

	/// <summary>
	/// Moved to DispenseFinished by an ice cube leaving contact with the object named Top;
	/// UpdateGravity reads it only in Smoothie mode.
	/// </summary>
	public IceCrusherSmoothieAnimationState iceCrusherSmoothieAnimationState = IceCrusherSmoothieAnimationState.DispenseStarted;
	public IceCrusherMode iceCrusherState = IceCrusherMode.Naked;

	private float startUpWait = 0.3f;
	private float startUpAnimationDuration = 0.2f;
	
	// Use this for initialization
	void Start () {
		Screen.fullScreen = false;

		iceCubeSpritesBig = Resources.LoadAll<Sprite>("IceCubes/Big");
		iceCubeSpritesMedium = Resources.LoadAll<Sprite>("IceCubes/Medium");
		iceCubeSpritesSmall = Resources.LoadAll<Sprite>("IceCubes/Small");

		audioSource = GetComponent<AudioSource>();

		setAllChildrenAlpha (0.0f);
		drinkButton.SetActive (false);

		Application.targetFrameRate = 60;
	}
	
	// Update is called once per frame
	void Update () {
		AnimateStartUp (Time.deltaTime);
		UpdateIceCubeDispense ();
		CheckBreakIceCubes ();
	}

	void FixedUpdate () {
		UpdateGravity ();
	}

	private void AnimateStartUp(float time) {
		startUpWait -= time;

		if (startUpWait < 0) {
			startUpAnimationDuration -= time;

			// Alpha is 1 - 2 * remaining, so with 0.2 s remaining it is 0.6, and it reaches 1 as
			// the counter hits 0; the fade therefore starts from 0.6, not 0.
			if (startUpAnimationDuration >= 0) {
				setAllChildrenAlpha(1.0f - startUpAnimationDuration * 2);
			}
			else {
				// This branch runs every frame after the fade, so a glass created later by
				// setSmoothie is made opaque on the next frame.
				setAllChildrenAlpha(1.0f);
			}
		}
	}

	/// <summary>
	/// In the tilt branches the gravity magnitude is 50; normalized returns a zero vector for a
	/// near-zero reading, which leaves the cubes without gravity.
	/// </summary>
	private void UpdateGravity () {
		if (iceCrusherState == IceCrusherMode.Naked) {
			Vector2 accelerator = new Vector2(Input.acceleration.x, Input.acceleration.y);
			Physics2D.gravity = (k_Gravity * accelerator.normalized);
		}
		else if (iceCrusherSmoothieAnimationState == IceCrusherSmoothieAnimationState.DispenseStarted) {
			Physics2D.gravity = new Vector2(0.0f, -k_Gravity);
		}
		else {
			drinkButton.SetActive (true);

			Vector2 accelerator = new Vector2(Input.acceleration.x, Input.acceleration.y);
			Physics2D.gravity = (k_Gravity * accelerator.normalized);
		}
	}

	private void UpdateIceCubeDispense() {
		// dispense ice cubes
		timeLeft -= Time.deltaTime;

		if (timeLeft < 0 && iceCubesLeft > 0) {
			timeLeft = 0.2f;
			// The count drops before the free check, so a blocked slot still uses up a cube: five
			// requested with two blocked yields three.
			iceCubesLeft--;

			// check if ice cube already at position
		
			RaycastHit2D hitTop = Physics2D.Raycast((Vector2) spawnPoint.position + new Vector2(0.0f, -0.5f), Vector2.zero);
			bool spawnPointFree = hitTop.collider == null || hitTop.collider.gameObject.name != "IceCube(Clone)";

			if (spawnPointFree) {	
				DispenseBigIceCube(spawnPoint.position);
			}

		}
	}

	// Set the "Drink this smoothie"-button to the current system language
	public void setLocalization(string loc) {
		Sprite localizedSprite = Resources.Load<Sprite>("Buttons/drinkbutton_" + loc);
		//should be in english but wasnt; fix it
		if (localizedSprite == null)
		{
			drinkButton.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Buttons/drinkbutton_en");
		}
		//everything is fine. Lets just fall back on system language
		else
		{
			drinkButton.GetComponent<SpriteRenderer>().sprite = localizedSprite;
		}		
	} 

	// Set the smoothie to which the ice cubes fall down
	public void setSmoothie(string id) {
	
		int parsedInt = -1;
		// Only ids 0 to 15 are accepted; other numbers or non-numeric text leave the mode and
		// smoothie unchanged.
		if (int.TryParse(id, out parsedInt) && parsedInt >= 0 && parsedInt <= 15) {
			iceCrusherState = IceCrusherMode.Smoothie;
			smoothieID = parsedInt;
		
			float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
		
			float height = smoothiePrefab.GetComponent<SpriteRenderer>().bounds.size.y;
		
			Quaternion rotation = smoothiePrefab.GetComponent<SpriteRenderer>().transform.rotation;
		
			// The glass bottom edge lands at -orthographicSize: size 5 and a glass 4 tall give y =
			// 2 - 5 = -3. Each accepted call creates another glass, and the field keeps only the
			// latest.
			smoothie = Instantiate(smoothiePrefab, new Vector3(0, height / 2 - worldScreenHeight / 2, -2), rotation) as GameObject;
		
			smoothie.GetComponent<SpriteRenderer>().sprite = (Sprite) Resources.Load("Glasses/glas_" + parsedInt, typeof(Sprite));
		
			smoothie.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
		}
	}

	private void setAllChildrenAlpha(float alpha) {
		background.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,alpha);
		pushButton.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, alpha);

		if(smoothie) {
			smoothie.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,alpha);
		}

		bool active = alpha > 0.0f;
	
		background.SetActive (active);
		pushButton.SetActive (active);
	}

	private void CheckBreakIceCubes () {
		if (Input.acceleration.magnitude > k_BreakAcceleration) {
			BreakIceCubes();
		}
	}

	// Start up the ice cube dispenser, with the current mode beeing used
	public void DispenseIceCubes() {
		switch (iceCrusherState) {
			case IceCrusherMode.Naked:
				iceCubesLeft = 5;
				break;
			case IceCrusherMode.Smoothie:
				iceCubesLeft = 2;
				break;
			default:
				iceCubesLeft = 5;
				break;
		}
	}

	// Spawn a new big ice cube at the given position
	private void DispenseBigIceCube(Vector3 position) {
		// One random index picks both the sprite and the polygon collider, so the sprite order in
		// IceCubes/Big must match the collider order on the prefab.
		int i = UnityEngine.Random.Range(0, iceCubeSpritesBig.Length);
		Sprite image = iceCubeSpritesBig[i];
		GameObject iceCube = DispenseIceCube(position, image);
		// The tag is set right after Instantiate and before IceCube.Start runs, where
		// RescaleSprite reads it.
		iceCube.tag = IceCube.k_iceCubeBig;
		iceCube.GetComponent<IceCube> ().SetColliderForIndex (i);
	}

	// Spawn a new medium ice cube at the given position
	private void DispenseMediumIceCube(Vector3 position) {
		int i = UnityEngine.Random.Range(0, iceCubeSpritesMedium.Length);
		Sprite image = iceCubeSpritesMedium[i];
		GameObject iceCube = DispenseIceCube(position, image);
		iceCube.tag = IceCube.k_iceCubeMedium;
		
		CircleCollider2D circleCollider = iceCube.AddComponent<CircleCollider2D>();
		circleCollider.radius = 0.2f;
	}

	// Spawn a new small ice cube at the given position
	private void DispenseSmallIceCube(Vector3 position) {
		int i = UnityEngine.Random.Range(0, iceCubeSpritesSmall.Length);
		Sprite image = iceCubeSpritesSmall[i];
		GameObject iceCube = DispenseIceCube(position, image);
		iceCube.tag = IceCube.k_iceCubeSmall;
		
		CircleCollider2D circleCollider = iceCube.AddComponent<CircleCollider2D>();
		circleCollider.radius = 0.1f;
	}

	// Spawn a new ice cube with the given sprite at the given position
	private GameObject DispenseIceCube(Vector3 position, Sprite sprite) {
		GameObject iceCube = Instantiate(IceCubePrefab, position, Quaternion.identity) as GameObject;
		// BreakIceCubes iterates these children, and IceCube finds this manager through
		// GetComponentInParent.
		iceCube.transform.parent = transform;
		iceCube.GetComponent<SpriteRenderer>().sprite = sprite;
	
		if (iceCrusherState == IceCrusherMode.Smoothie) {
			iceCube.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -1400));
		}
		else {
			iceCube.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -500));
		}
		return iceCube;
	}

	public void BreakIceCubes() {
		// break ice cubes into smaller ice cubes
		int count = 0;

		foreach (Transform child in transform) {	
		
			GameObject go = child.gameObject;
			
			if (go.tag.Equals(IceCube.k_iceCubeBig)){
				/*0 1
				  2 3
				*/

				float iceCubeWidth = go.GetComponent<SpriteRenderer>().sprite.bounds.size.x / 4;
				float iceCubeHeight = go.GetComponent<SpriteRenderer>().sprite.bounds.size.y / 4;

				// The offsets are a quarter of the sprite's own size, which puts them at the
				// centres of its four quadrants. Each quadrant gets one medium and one small
				// piece, so one big cube becomes eight.
				float[][] positionMatrix = new float[][] {
					new float[]{iceCubeWidth, iceCubeHeight},
					new float[]{-iceCubeWidth, iceCubeHeight},
					new float[]{iceCubeWidth, -iceCubeHeight},	
					new float[]{-iceCubeWidth, -iceCubeHeight}
				};

				foreach (float[] pos in positionMatrix) {
	            	Vector3 position = new Vector3(go.transform.position.x + pos[0], go.transform.position.y + pos[1], go.transform.position.z);

					DispenseMediumIceCube(position);
					DispenseSmallIceCube(position);
				}

				count++;
				// Destroy waits until the end of the frame, so the broken cube still counts in
				// childCount below.
				Destroy(go);
			}
		}

		// No sound plays when no cubes exist; if any big cube broke, the big shake set plays,
		// otherwise the small set.
		if (transform.childCount > 0) {
			if(count > 0) { // big ice cubes broken
				int i = UnityEngine.Random.Range(0, shakeSoundsBig.Length);   
				audioSource.PlayOneShot(shakeSoundsBig[i], 1.0f);   
			}
			else { // smaller ice cubes are shaken
				int i = UnityEngine.Random.Range(0, shakeSoundsSmall.Length);   
				audioSource.PlayOneShot(shakeSoundsSmall[i], 1.0f);  
			}
		}
	}
}
