using UnityEngine;

public class ScensConfigScript : MonoBehaviour {

	public	Color	m_backgroundColor = new Color(0,0,0);

	// Use this for initialization
	void Start () {
	
		// Applied once at start, so later edits to m_backgroundColor leave the camera unchanged.
		Camera.main.backgroundColor = m_backgroundColor;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
