/*
 * Forwards trigger contacts on this collider to the PlayerScript found on a parent, fetching it
 * again if Start has not set it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetRewardTriggerScript : MonoBehaviour {
	PlayerScript m_playerScript;


	// Use this for initialization
	void Start () {
		m_playerScript = gameObject.GetComponentInParent<PlayerScript> ();

	}

	void OnTriggerEnter2D( Collider2D other ) {
		if (m_playerScript == null) {
			m_playerScript = gameObject.GetComponentInParent<PlayerScript> ();
		}
		m_playerScript.CustOnTriggerEnter2D (other);
	}


}
