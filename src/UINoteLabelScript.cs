/*
 * Shows a note in full light grey for c_time frames, then lowers its alpha by 0.01 each frame and
 * deactivates itself near zero. Starting from alpha 1, the fade lasts about 99 frames. m_timer -1
 * marks the idle state, so Update does nothing until showText runs again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINoteLabelScript : MonoBehaviour
{
    public GameObject m_text;
    private int m_timer = -1;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void showText(string c_str,int c_time)
    {

        Text t = m_text.GetComponent<Text>();
        t.color = new Color(0.9f, 0.9f, 0.9f, 1f);
        t.text = c_str;
        m_timer = c_time;
        gameObject.SetActive(true);
        
    }
    // Update is called once per frame
    void Update()
    {
        if (m_timer > 0) { m_timer--; return; }
        if (m_timer < 0) return;
        Text t = m_text.GetComponent<Text>();
        Color c = t.color;
        c.a -= 0.01f;
        if(c.a <= 0.01f)
        {
            c.a = 0f;
            m_timer = -1;
            gameObject.SetActive(false);
        }
        t.color = c;

    }
}
