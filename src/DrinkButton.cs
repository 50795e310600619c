/*
 * Places the drink button halfway below the view centre. On release it asks the current Android
 * activity to present the smoothie whose id the game manager holds.
 */
using UnityEngine;

public class DrinkButton : MonoBehaviour {

	[SerializeField]
	private GameManager gameManager;

	// Use this for initialization
	void Start () {
		RepositionSpriteToScreen ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void RepositionSpriteToScreen () {
		transform.localPosition = new Vector3 (transform.position.x, -(Camera.main.orthographicSize / 2f), -3f);
	}

	void OnMouseUp () {
        using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The activity is passed itself and the smoothie id, which stays -1 unless
                // setSmoothie accepted an id.
                activity.Call("presentSmoothieAfterDrink", activity, gameManager.smoothieID);
            }
        }
    }
}
