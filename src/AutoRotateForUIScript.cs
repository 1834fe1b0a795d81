using UnityEngine;

public class AutoRotateForUIScript : MonoBehaviour
{
	public Vector3 m_speed = new Vector3(0,0,10);
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Turns by m_speed degrees each frame, so speed depends on frame rate.
		gameObject.GetComponent<RectTransform>().Rotate(m_speed);
	}
}
