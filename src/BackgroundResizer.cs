/*
 * Scales the attached sprite to fill the camera's view height and a width taken from the screen's
 * pixel aspect. The status bar height, returned by a static Android Java call, is subtracted from
 * the screen height first.
 */
using UnityEngine;

public class BackgroundResizer : MonoBehaviour {
	[SerializeField]
	private GameObject UIDebugger;

	// Use this for initialization
	void Start () {
		ResizeSpriteToScreen ();
	}

	public void ResizeSpriteToScreen() {
		AndroidJavaObject javaConst = new AndroidJavaObject("de.welvalia.smoothiesice.model.Constants");
		
		float statusBarHeight = 0;
		
		if (javaConst != null)
		{
			statusBarHeight = javaConst.CallStatic<float>("getStatusBarHeight");
		}
		
		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		
		float width = sprite.sprite.bounds.size.x;
		float height = sprite.sprite.bounds.size.y;
		
		float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
		// Example: orthographic size 5 gives a view height of 10; a 1080x1920 screen with a 60
		// pixel status bar gives 10 / 1860 * 1080, about 5.81 units.
		float worldScreenWidth = worldScreenHeight / (Screen.height - statusBarHeight) * Screen.width;

		Debug.Log("wolrdScreenHeight: " + worldScreenHeight);
		Debug.Log("worldScreenWidth: " + worldScreenWidth);
		
		transform.localScale = new Vector2(worldScreenWidth / width, worldScreenHeight / height);
	}
}
