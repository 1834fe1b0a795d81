/*
 * Holds data for one UI button and shows or hides its price icon and price text together;
 * showPrice and hidePrice skip whichever of the two is unassigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonInfoScript : MonoBehaviour 
{
    public string m_buttonID = "";
    public int m_buttonIndex;
    public GameObject m_image;
    public string m_text;
    public Dictionary<string, string> m_dict;
    public GameObject m_obj;
    public bool m_canSelect;
    // Use this for initialization
    void Start () {
	
	}
    /// <summary>
    /// Optional price elements that are toggled as a pair; either one can be left empty.
    /// </summary>
    public GameObject m_bottomIcon;
    public GameObject m_bottomText;
    public void showPrice()
    {
        if(m_bottomIcon)
        m_bottomIcon.SetActive(true);
        if(m_bottomText)
        m_bottomText.SetActive(true);
    }
    public void hidePrice()
    {
        if(m_bottomIcon)
        m_bottomIcon.SetActive(false);
        if(m_bottomText)
        m_bottomText.SetActive(false);
    }
    // Update is called once per frame
    void Update () {
	
	}
}
