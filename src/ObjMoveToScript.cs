using UnityEngine;

/// <summary>
/// Eases toward m_dest by halves each frame, then removes only this component.
/// </summary>
public class ObjMoveToScript : MonoBehaviour
{

    public Vector3 m_dest;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = gameObject.transform.position;
        if(Vector3.Distance(pos, m_dest) > 0.001f)
        {
            gameObject.transform.position = pos + (m_dest - pos) * 0.5f;
        }
        else
        {
            Destroy(this);
        }
    }
}
