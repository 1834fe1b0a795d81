using UnityEngine;

/// <summary>
/// Holds a command string and a text value; no behaviour of its own.
/// </summary>
public class ActionManagerScript : MonoBehaviour {

    public string m_command;

    public string m_str;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
