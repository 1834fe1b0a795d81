/*
 * Every fixed step resets its own rotation, then leaves behind a clone at its current position,
 * scaled to 8 by 8 and given an AutoHideAndDeleteScript with a time of 2.
 */
using UnityEngine;

public class AutoFaceScript : MonoBehaviour
{
    public AutoFaceScript()
    {
    }
    // Use this for initialization
    void Start()
    { }
    // Update is called once per frame
    void FixedUpdate()
    {
        this.gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
        GameObject afterimage = Instantiate(this.gameObject, this.gameObject.transform.position, this.gameObject.transform.rotation);
        afterimage.transform.localScale = new Vector3(8, 8, 0);
        // Removing this component from the clone keeps the clone from spawning clones of its own.
        Destroy(afterimage.GetComponent<AutoFaceScript>());
        AutoHideAndDeleteScript sc = afterimage.AddComponent<AutoHideAndDeleteScript>();
        sc.setTime(2);
    }
}
