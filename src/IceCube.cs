/*
 * Gives each cube its size, sounds and lifetime. At start it scales itself by its tag, it clinks
 * on hard hits, and it destroys itself with a leave sound once it has been visible and then leaves
 * the view. In smoothie mode, leaving contact with Top tells the manager that dispensing has
 * finished.
 */
using UnityEngine;

public class IceCube : MonoBehaviour {

	public const string k_iceCubeBig = "IceCubeBig";
	public const string k_iceCubeMedium = "IceCubeMedium";
	public const string k_iceCubeSmall = "IceCubeSmall";

	const float k_impulseForBlinkSound = 5.0f;

	bool seen = false;
	Renderer renderer;
	GameManager gameManager;

	// Use this for initialization
	void Start () {
		renderer = GetComponent<Renderer> ();
		gameManager = GetComponentInParent<GameManager>();

		RescaleSprite ();
	}
	
	// Update is called once per frame
	void Update () {
		// The seen flag keeps cubes that spawn outside the view alive until they have been visible
		// once.
		if (renderer.isVisible) {
			seen = true;
		}

		if (seen && !renderer.isVisible) {
			int i = UnityEngine.Random.Range(0, gameManager.leaveSounds.Length);   

			// The leave clip plays only if the shared source is idle, but the cube is destroyed
			// either way.
			if(!gameManager.audioSource.isPlaying) {
				gameManager.audioSource.clip = gameManager.leaveSounds[i];
				gameManager.audioSource.Play ();
			}
			Destroy(gameObject);
		}
	}

	void RescaleSprite () {	
		float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
		// Example: orthographic size 5 gives a target width of 2.5. Renderer bounds include the
		// current scale, so multiplying by the ratio yields 2.5 for big, 1.25 for medium and 0.625
		// for small cubes.
		float worldScreenSize = worldScreenHeight / 4.0f;
	
		float widthSprite = renderer.bounds.size.x;
		float ratio = worldScreenSize / widthSprite;
		if (tag.Equals(k_iceCubeBig)) {
			transform.localScale = new Vector3(transform.localScale.x * ratio, transform.localScale.y * ratio, transform.localScale.z);	

		}
		if (tag.Equals(k_iceCubeMedium)) {
			transform.localScale = new Vector3(transform.localScale.x * ratio, transform.localScale.y * ratio, transform.localScale.z);		
			transform.localScale = new Vector3(transform.localScale.x / 2, transform.localScale.y / 2, transform.localScale.z);
		}
		else if (tag.Equals(k_iceCubeSmall)) {
			transform.localScale = new Vector3(transform.localScale.x * ratio, transform.localScale.y * ratio, transform.localScale.z);		
			transform.localScale = new Vector3(transform.localScale.x / 4, transform.localScale.y / 4, transform.localScale.z);
		}
	}

	void OnCollisionEnter2D(Collision2D col) {
		if (col.gameObject.name != "Top" && col.gameObject.name != "IceCube(Clone)" && gameObject.tag == k_iceCubeBig) {
			Vector2 impulse = col.relativeVelocity;
			if (impulse.magnitude > k_impulseForBlinkSound) {

					int i = UnityEngine.Random.Range(0, gameManager.blinkSounds.Length);   
					gameManager.audioSource.PlayOneShot(gameManager.blinkSounds[i], 1.0f);
			}
		}
	}

	void OnCollisionExit2D(Collision2D col) {
		if (col.gameObject.name == "Top" && gameManager.iceCrusherState == GameManager.IceCrusherMode.Smoothie) {
			gameManager.iceCrusherSmoothieAnimationState = GameManager.IceCrusherSmoothieAnimationState.DispenseFinished;
		}
	}

	// For big ice cubes different colliders are selected and others are deactivated
	public void SetColliderForIndex(int index) {
		// The index must be below the prefab's polygon collider count; only that collider is
		// switched on here, and the others keep their prefab state.
		PolygonCollider2D[] pc = GetComponents<PolygonCollider2D>();
		pc [index].enabled = true;
	}
}
