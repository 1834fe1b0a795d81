/*
 * A slug trigger turns the light on once, switching Animator switch from 0 to 1, playing the sound
 * and dropping rewards; every slug hit removes m_lightEffect.
 */
using UnityEngine;

public class LightScript : ItemCommonScript {
	public GameObject m_lightEffect;

	// Use this for initialization
	void Start () {
	
	}

	void Update () {
	
	}

	public override void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "slug") {
			Animator ani = gameObject.GetComponent<Animator> ();
			if (ani.GetInteger ("switch") == 0) {
				//进入这里的状态都是开灯

				ani.SetInteger ("switch", 1);
				if (m_destroySound) {
					m_destroySound.Play ();
				}
				onPutReward ();
			}
			if (m_lightEffect) {
				Destroy (m_lightEffect);
			}
		}
	}
}
