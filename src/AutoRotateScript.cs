using UnityEngine;

public class AutoRotateScript : MonoBehaviour
{
	public Vector3 m_angle;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		// Runs in FixedUpdate, so the turn per second follows the fixed timestep, not frame rate.
		gameObject.transform.Rotate(m_angle);
	}
}
