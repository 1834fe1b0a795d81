/*
 * Pulses the sprite material's "_LightValue" shader property up and down every physics step until
 * setToDefMat swaps in the default material and removes this component.
 */
using UnityEngine;

public class RewardFlashScript : MonoBehaviour
{
	private	Material	m_mat;
	private	float	m_value;
	private	int	m_dir = 0;	
	public	Material	m_defMat;

	void Start ()
	{

	}

	void FixedUpdate(){

		if(m_mat == null) {
			m_mat = GetComponent<SpriteRenderer>().material;
		}

		if(m_dir == 0) {

			// The value climbs by 3 per step from 0 to 102, then falls back to 0, so the light
			// value swings between 0 and about 1.33.
			m_mat.SetFloat("_LightValue",1.3F * (m_value / 100));
			m_value += 3;

			if(m_value>=100){
				m_dir = 1;
			}
		}

		if(m_dir == 1) {

			m_mat.SetFloat("_LightValue",1.3F * (m_value / 100));
			m_value -= 3;

			if(m_value<=0){
				m_dir = 0;
			}
		}
	}

	public void setToDefMat(){

		GetComponent<SpriteRenderer>().material = m_defMat;
		Destroy(this);
	}
}
