/*
 * Holds a collectible reward's settings for other scripts to read and plays its impact sound.
 * Start takes the AttributeScript from the same object when none is assigned in the editor.
 */
using UnityEngine;

public class RewardCommonScript : MonoBehaviour
{
	public GameObject	m_effect;
	public AttributeScript	m_att;
	public AudioSource	m_sound;
	public bool		m_canEat = true;
	public bool		m_playSound = true;
	public string		m_type = string.Empty;
	public long			m_count = 1;
	public string		m_path = string.Empty;
	public string		m_serverItemID = string.Empty;

	// Use this for initialization
	void Start ()
	{
		if(m_att == null){
			m_att = gameObject.GetComponent<AttributeScript>();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	void OnCollisionEnter2D( Collision2D obj ){

		if(m_sound){

			// Only impacts with a relative speed above 2 units per second make a sound, so gentle
			// touches stay silent.
			if(obj.relativeVelocity.magnitude > 2){
				m_sound.Play();
			}
		}
	}
}
