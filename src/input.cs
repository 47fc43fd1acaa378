/*
 * Hides the difference between mouse and touch input: desktop and web builds read the mouse, other
 * platforms read the first touch.
 */
using UnityEngine;
public class input : MonoBehaviour {
	Vector2 last_touch;

	void Start() {
		
	}
	void Update() {
	}
	
	private bool uses_mouse() {
		return Application.platform == RuntimePlatform.OSXEditor
			|| Application.platform == RuntimePlatform.OSXPlayer
			|| Application.platform == RuntimePlatform.WindowsPlayer
			|| Application.platform == RuntimePlatform.WindowsEditor
			|| Application.platform == RuntimePlatform.WindowsWebPlayer
			|| Application.platform == RuntimePlatform.OSXWebPlayer;
	}
	
	public bool get_click(int btn) {
		if(uses_mouse()) {
			return Input.GetMouseButton(btn);
		}
		// The button index is ignored here; any active touch counts as a click.
		return Input.touchCount>0;
	}
	
	public Vector2 get_click_pos() {
		if(uses_mouse()) {
			last_touch.x = Input.mousePosition.x;
			last_touch.y = Input.mousePosition.y;
		} else if(Input.touchCount>0) {
			last_touch.x = Input.touches[0].position.x;
			last_touch.y = Input.touches[0].position.y;
		}
		// With no active touch, the previously stored position is returned again.
		return last_touch;	
	}
}
