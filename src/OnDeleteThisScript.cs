/*
 * Offers a public method that destroys this component's whole game object.
 */
using UnityEngine;

public class OnDeleteThisScript : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }

    public void onDeleteThis()
    {
        Destroy(gameObject);
    }
}
