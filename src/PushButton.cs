/*
 * Drives the dispenser button. A press starts a dispense in the game manager, dips the button,
 * plays clips and runs a glow cycle on a separate sprite; in smoothie mode one press disables the
 * button and swaps in a blank sprite. The glow moves Off, TurningOn, On, TurningOff, Off, each
 * timed step lasting 0.5 s from startTime, with alpha eased by SmoothStep between minimum and
 * maximum.
 */
using UnityEngine;

public class PushButton : MonoBehaviour {

	enum IceCrusherGlowState
	{
		LightsOff,
		LightsTurningOn,
		LightsOn,
		LightsTurningOff
	}

	enum PushButtonState
	{
		Push,
		Blank
	}

	const float glowDuration = 0.5f;
	const float waitDuration = 0.5f;

	public float minimum = 0.0f;
	public float maximum = 1.0f;

	bool pressEnabled = true;

	float startTime;

	[SerializeField]
	private AudioClip pressClip;

	[SerializeField]
	private AudioClip releaseClip;

	[SerializeField]
	private GameManager gameManager;

	[SerializeField]
	private GameObject glowBackground;

	SpriteRenderer glowRenderer;
	SpriteRenderer buttonRenderer;

	IceCrusherGlowState glowState = IceCrusherGlowState.LightsOff;
	PushButtonState pushButtonState = PushButtonState.Push;
	AudioSource audioSource;

	// Use this for initialization
	void Start () {
		RepositionSpriteToScreen ();
		audioSource = GetComponentInChildren<AudioSource> ();
		
		glowRenderer = glowBackground.GetComponent<SpriteRenderer> ();
		glowRenderer.color = new Color (1f, 1f, 1f, 0f);

		buttonRenderer = GetComponentInChildren<SpriteRenderer> ();
	}
	

	
	void UpdateGlowState () {
		switch (glowState)
		{
			case IceCrusherGlowState.LightsTurningOn:
			{
				// SmoothStep clamps its input, so an overshoot past 1 on the last frame still
				// yields maximum.
				float lerpValue = (Time.time - startTime) / glowDuration;
			
				if (lerpValue >= 1.0f)
				{
					glowState = IceCrusherGlowState.LightsOn;
					startTime = Time.time;
				}
			
				glowRenderer.color = new Color(1f,1f,1f,Mathf.SmoothStep(minimum, maximum, lerpValue));
			}
			break;

			case IceCrusherGlowState.LightsTurningOff:
			{
				float lerpValue = 1.0f - (Time.time - startTime) / glowDuration;
				
				if (lerpValue <= 0)
				{
					glowState = IceCrusherGlowState.LightsOff;
				}
				
				glowRenderer.color = new Color(1f,1f,1f,Mathf.SmoothStep(minimum, maximum, lerpValue));
			}
			break;

		case IceCrusherGlowState.LightsOn:
			{
				float lerpValue = (Time.time - startTime) / glowDuration;
				
				if (lerpValue >= 1.0f)
				{
					startTime = Time.time;
					glowState = IceCrusherGlowState.LightsTurningOff;
				}

			}
			break;
		}
	}

	void OnMouseDown () {
		if (pressEnabled) {
			switch (glowState) {
				case IceCrusherGlowState.LightsOff:
					{
						glowState = IceCrusherGlowState.LightsTurningOn;
						startTime = Time.time;
					}
					break;
				// A press while lit restarts the hold, so the glow stays on longer.
				case IceCrusherGlowState.LightsOn:
					{
						startTime = Time.time;
					}
					break;
				// Example: 0.2 s into the fade-out the alpha input is 1 - 0.2/0.5 = 0.6. oldLerp
				// becomes 0.3, so the fade-in input is 0.3/0.5 = 0.6, and the glow rises from
				// where it was.
				case IceCrusherGlowState.LightsTurningOff:
					{
						glowState = IceCrusherGlowState.LightsTurningOn;
						// Reverses the fade from its current alpha by shifting startTime.
						float oldLerp = glowDuration - (Time.time - startTime);
						startTime = Time.time - oldLerp;
					}
					break;
				// Reached while already TurningOn, which restarts the fade from minimum.
				default:
					{
						glowState = IceCrusherGlowState.LightsTurningOn;
						startTime = Time.time;
					}
					break;
			}
			gameManager.DispenseIceCubes();
			
			audioSource.PlayOneShot(pressClip, 1.0f); 

			transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y - 0.1f, transform.localScale.z);
	
			// After this the button ignores presses; nothing in this class sets pressEnabled back.
			if (gameManager.iceCrusherState == GameManager.IceCrusherMode.Smoothie) {
				pressEnabled = false;
				buttonRenderer.sprite = (Sprite) Resources.Load ("push_button_blank", typeof(Sprite));
			}
		}
	}

	void OnMouseUp () {
	
		// The +0.1 mirrors the -0.1 in OnMouseDown. When pressing was disabled during the press,
		// pushButtonState makes only the first release undo the dip.
		if(pressEnabled) { 
			transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y + 0.1f, transform.localScale.z);		
			audioSource.PlayOneShot(releaseClip, 1.0f);
		}
		else if (pushButtonState != PushButtonState.Blank) {
			pushButtonState = PushButtonState.Blank;

			transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y + 0.1f, transform.localScale.z);		
		}
	}

	void Update () {
		UpdateGlowState ();
	}

	// Set the position of the button to the bottom of the screen
	private void RepositionSpriteToScreen () {
		SpriteRenderer sprite = GetComponentInChildren<SpriteRenderer> ();

		GameObject iceCrusherButton = sprite.gameObject;

		float height = sprite.sprite.bounds.size.y;

		// The root sits at y equal to the orthographic size and is scaled to 35% of the view
		// height, with x scaled by the same factor: size 5 gives a height of 3.5.
		transform.position = new Vector2(transform.position.x, Camera.main.orthographicSize);
		iceCrusherButton.transform.localPosition = new Vector2(0, -height / 4);

		float oldHeight = transform.localScale.y;
		float newHeight = Camera.main.orthographicSize * 2.0f * 0.35f;

		transform.localScale = new Vector3(transform.localScale.x * (newHeight / oldHeight), newHeight, transform.localScale.z);

		glowBackground.transform.localPosition = new Vector3(0, -height/2, glowBackground.transform.localPosition.z);
	}
}
