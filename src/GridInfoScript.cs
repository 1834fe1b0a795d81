/*
 * Marks one grid cell as free or occupied: useThis loads the gridBgHold texture from Resources,
 * builds a centred sprite for the SpriteRenderer and stores the occupying layer, while clearThis
 * restores gridBg and resets the hold value.
 */
using UnityEngine;

public class GridInfoScript : MonoBehaviour {
	public int m_objPosX = -1;
	public int m_objPosY = -1;
	public int m_hold = -1;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void useThis( int c_layer ) {
		Texture2D texture;
		Sprite s = new Sprite();
		texture = (Texture2D)Resources.Load ("gridBgHold");

		s = Sprite.Create (texture, new Rect (0f, 0f, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
		gameObject.GetComponent<SpriteRenderer> ().sprite = s;

		m_hold = c_layer;
	}

	public void clearThis() {
		Texture2D texture;
		Sprite s = new Sprite();
		texture = (Texture2D)Resources.Load ("gridBg");

		s = Sprite.Create (texture, new Rect (0f, 0f, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
		gameObject.GetComponent<SpriteRenderer> ().sprite = s;
		m_hold = -1;

	}
		
	/**
			return true if something use this
	 */
	public bool isThisUsed() {
		// -1 is the free marker, so isThisUsed is true for any stored layer other than -1.
		if (m_hold == -1) {
			return false;
		}
		return true;
	}
}
