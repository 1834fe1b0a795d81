using UnityEngine;

/// <summary>
/// Item attributes: attack value, display name and resource name.
/// </summary>
public class AttributeScript : MonoBehaviour {

    public float atk;

    public string m_name = string.Empty;
    public string m_resName = string.Empty;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
