/*
 * Lets a table cell respond to pointer events. A click passes this cell's GameObject to the owning
 * TableViewExScript, while the other handlers only write a log line.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class TableViewCellClickScript : MonoBehaviour,  IPointerClickHandler,IPointerDownHandler,IPointerUpHandler,IPointerEnterHandler,IPointerExitHandler,ISelectHandler
{
	public	TableViewExScript	m_info;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		Debug.Log("Pointer Enter");
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		Debug.Log("Pointer Exit");
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		Debug.Log("Pointer Click");

		// With no owner assigned, a click is only logged.
		if(m_info){
		
			m_info.onButtonDown(gameObject);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Debug.Log("Pointer Up");
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Debug.Log("Pointer Down");
	}

	public void OnSelect(BaseEventData eventData)
	{
		Debug.Log("Select");
	}
}
