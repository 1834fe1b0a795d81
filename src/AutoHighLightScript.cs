/*
 * When a trigger tagged playerSlug enters, swaps the sprite's material to m_whiteMat, and Update
 * restores m_defMat on the sixth frame after that; each new hit restarts the count.
 */
using UnityEngine;

public class AutoHighLightScript : MonoBehaviour {

	public Material m_whiteMat;
	public Material m_defMat;
	private int setToWhite;

	// Use this for initialization
	void Start ()
	{
		setToWhite = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
		if(setToWhite > 1) {
			setToWhite--;
		}else if(setToWhite == 1) {
			SpriteRenderer r = GetComponent<SpriteRenderer>();
			r.material = m_defMat;
			setToWhite = 0;
		}

	}
	
	void OnTriggerEnter2D(Collider2D other) {	
		if(other.tag == "playerSlug") {
			SpriteRenderer r = GetComponent<SpriteRenderer>();
			r.material = m_whiteMat;
			setToWhite = 6;
		}
	}

}
