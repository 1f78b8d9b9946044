/*
 * Keeps one copy of this object across scenes only when the screen's width-to-height ratio exceeds
 * ScreenShieldRate.
 */
using UnityEngine;

//とりあえずの画面調整用スクリプト
public class ScreenShield : MonoBehaviour {

	public float ScreenShieldRate = 2.0f;

	private void Start () {

		var manager = FindObjectOfType<ScreenShield>();

		if (!manager.Equals(this))
		{
			Destroy(gameObject);
			return;
		}
        // Example: 1920x1080 gives about 1.78, below 2.0, so the object is deactivated.
        float _height = Screen.width / (float)Screen.height;

		if(_height > ScreenShieldRate) {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);
		}else{
			gameObject.SetActive(false);
		}
	}
}
