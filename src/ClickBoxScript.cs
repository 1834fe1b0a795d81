/*
 * Runs a one-shot click cycle on a box. clickThis tilts m_image 10 degrees and starts a 300-step
 * countdown in FixedUpdate. hideThis runs at 270 and showThis at 0, after which the timer drops to
 * -1, the idle value.
 */
using UnityEngine;

public class ClickBoxScript : MonoBehaviour
{

	public GameObject m_image;
	public GameObject m_effectWhenShow;
	public AudioSource m_sound;
	int m_timer = -1;

	void Start ()
	{
		
	}

	void FixedUpdate ()
	{
		if (m_timer < 0) {
			return;
		}

		m_timer--;

		if (m_timer == 270) {
			this.hideThis ();
		}

		if (m_timer == 0) {
			this.showThis ();

		}

	}

	public void clickThis ()
	{

		// Clicks during the cycle are ignored, including on the step where the timer reads 0.
		if (m_timer >= 0) {
			return;
		}

		m_timer = 300;
		m_image.transform.eulerAngles = new Vector3 (0, 0, 10);
	}

	public void hideThis ()
	{
		gameObject.GetComponent<BoxScript> ().onDestroyThis (m_image.GetComponent<SpriteRenderer> ());
		m_image.GetComponent<SpriteRenderer> ().enabled = false;
		gameObject.layer = LayerMask.NameToLayer ("dust");//already clicked

		if (m_sound) {
			m_sound.Play ();
		}

	}

	public void showThis ()
	{
		m_image.GetComponent<SpriteRenderer> ().enabled = true;
		gameObject.layer = LayerMask.NameToLayer ("box");
		m_image.transform.eulerAngles = new Vector3 (0, 0, 0);

		if (m_effectWhenShow) {
			GameObject obj = Instantiate (m_effectWhenShow, new Vector3 (this.transform.position.x, this.transform.position.y, -8), new Quaternion ());
		}
	}
}
