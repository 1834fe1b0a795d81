using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.UIElements;



/// <summary>
/// Eases a UI element toward m_dest by half the remaining distance each frame, stopping within 1
/// unit. The rate depends on frame rate.
/// </summary>
public class MoveToScriptForUI : MonoBehaviour
{

    public Vector2 m_dest;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        RectTransform r_t = gameObject.GetComponent<RectTransform>();
        if(Vector2.Distance(r_t.anchoredPosition, m_dest) >1f)
        {
            r_t.anchoredPosition = Vector2.Lerp(r_t.anchoredPosition, m_dest, 0.5f);
        }
    }
}
