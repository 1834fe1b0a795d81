/*
 * Scene exit trigger: a Player-tagged object entering while m_canUse is true and a scene name is
 * set is renamed FixedPlayer and kept across loads, the UIMask is enlarged, and the main camera
 * gets the next scene and action 5. Leaving the trigger sets m_canUse to true again, and
 * OnDrawGizmos shades the collider bounds in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadPointScript : MonoBehaviour {

	public string m_sceneName;
	public float m_face = 1;	//默认是放入者需要输入指定方向
	public bool m_canUse = true;
	// Use this for initialization
	void Start () {
		if (gameObject.name == "EnterPoint") {
		}else if (gameObject.name == "EnterAndExitPoint") {
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDrawGizmos() {
		BoxCollider2D c = GetComponent<BoxCollider2D> ();
		float x1 = c.bounds.min.x;
		float y1 = c.bounds.min.y;
		float x2 = c.bounds.max.x;
		float y2 = c.bounds.max.y;
		float w = x2 - x1;
		float h = y2 - y1;

		Gizmos.color = new Color (0.5f, 1.0f, 0.5f, 0.5f);
		Gizmos.DrawCube (new Vector3 (x1 + (w/2), y1 + (h/2), 0), new Vector3(w,h,0));
	}

	public void OnTriggerEnter2D(Collider2D other) {
		if (m_canUse && other.gameObject.tag == "Player" && (m_sceneName.Length > 0)) {
			// The rename and DontDestroyOnLoad carry this same player object into the loaded
			// scene.
			other.gameObject.name = "FixedPlayer";
			DontDestroyOnLoad (other.gameObject);
			GameObject.Find ("UIMask").GetComponent<RectTransform> ().sizeDelta = new Vector2 (1000,1000);
			GameObject.Find("UIMask").GetComponent<RectTransform>().position = new Vector3(0,0,1f);
			Camera.main.GetComponent<CameraConMainScript> ().m_nextScene = m_sceneName;
			Camera.main.GetComponent<CameraConMainScript> ().m_act = 5;


		}
	}
	public void OnTriggerExit2D(Collider2D other) {
		if (other.gameObject.tag == "Player") {
			m_canUse = true;
		}
	}
		
}
