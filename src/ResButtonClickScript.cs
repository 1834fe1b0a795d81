/*
 * Forwards pointer clicks on this object to a ButtonListViewScript and passes its own GameObject,
 * so one list script can tell which button was clicked; the other pointer and select handlers do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResButtonClickScript : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler {
	
	public ButtonListViewScript	m_info;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	public void OnPointerEnter( PointerEventData eventData ) {
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
	}
	
	public void OnPointerClick(PointerEventData eventData)
	{
		// With no m_info assigned, clicks are ignored.
		if(m_info)
		{
			m_info.onButtonDown(gameObject);
		}
	}
	
	public void OnPointerUp( PointerEventData eventData) {
	}
	
	public void OnPointerDown( PointerEventData eventData ) {
	}
	
	public void OnSelect(BaseEventData eventData) {
	}
}
