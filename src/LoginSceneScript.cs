using UnityEngine;


public class LoginSceneScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Login starts as soon as the scene starts; what happens after depends on
		// GDataClassScript.
		GDataClassScript.Instance.login ();
	}

	// Update is called once per frame
	void Update () {

	}

}
