using UnityEngine;

/// <summary>
/// Holds rope settings only; m_len defaults to 8 and m_massAddr to -1.
/// </summary>
public class RopeScript : MonoBehaviour {

	public bool	m_chain = false;
	public bool	m_enableCollision = false;
	public int		m_len = 8;
	public float	m_massAddr = -1.0F;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
