/*
 * On 2D trigger entry by an object tagged "box", calls its BoxScript.onUnattack with 10000 as the
 * amount.
 */
using UnityEngine;

public class DestoryBoxScript : MonoBehaviour
{

	void Start ()
	{
	}

	void Update ()
	{
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.gameObject.tag == "box") {
			BoxScript script = other.gameObject.GetComponent<BoxScript> ();
			script.onUnattack (this.gameObject, 10000, null, string.Empty);
		}
	}
}
