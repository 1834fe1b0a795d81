/*
 * Shows a queue of rewards one at a time on a panel, then brings back the menu buttons. addReword
 * queues entries, and StartAni clears the panel, hides the child buttons and arms a frame timer.
 * Update then pops one entry every 40 frames and spawns an animated cell for it. Once the queue is
 * empty, it reactivates the hidden buttons and asks CommonMenusScript to set them up.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RewardReportScript : MonoBehaviour
{
	public List<Dictionary<string,string>>	m_list;
	public List<GameObject>			m_buttonList;
	public GameObject					m_panel;
	/// <summary>
	/// -1 means idle, a positive value counts down one per frame, and 0 means act on this frame.
	/// </summary>
	private	int					m_timer = -1;
	private	int					m_posy = -30;
	// Use this for initialization
	void Start ()
	{

	}

	public void addReword( string c_lid,  long c_count){

		if(m_list == null){
			m_list = new List<Dictionary<string,string>>();
		}

		Dictionary<string,string>	dic = new Dictionary<string, string>();
		// Both keys are always written, so showAReward can read them back without checks; the
		// count is stored as text, ready for the cell's label.
		dic.Add("lid",c_lid);
		dic.Add("count",c_count.ToString());

		m_list.Add(dic);
	}

	public void StartAni(){

		RectTransform[]	rectList = m_panel.GetComponentsInChildren<RectTransform>();

		foreach(RectTransform it in rectList){
		
			GameObject	obj = it.gameObject;

			if(obj){
				// The panel is one of its own RectTransforms and is kept; every descendant cell
				// from an earlier run is destroyed.
				if(obj != m_panel){
					Destroy(obj);
				}
			}
		}

		if(m_buttonList == null){
			m_buttonList = new List<GameObject>();
		}

		m_buttonList.Clear();

		Button[]	buttonList = gameObject.GetComponentsInChildren<Button>();

		foreach(Button it in buttonList){
		
			GameObject	obj = it.gameObject;

			if(obj){
				if(obj != gameObject){

					m_buttonList.Add(obj);
					obj.SetActive(false);
				}
			}
		}



		m_timer = 1;
	}

	private	void showAReward(){

		Dictionary<string,string>	dic = m_list[0];

		string	lid = string.Empty;
		string	count = string.Empty;
		dic.TryGetValue("lid",out lid);
		dic.TryGetValue("count",out count);

		GameObject	itemObj = GameObject.Find("MapEditor").GetComponent<ResManagerScript>().makeObjectByLid(lid);
		if(itemObj){
		
			GameObject	obj = (GameObject)Resources.Load("RewardReportCell");

			obj = GameObject.Instantiate(obj);

			obj.transform.parent = m_panel.transform;

			Image[]	imageList = obj.GetComponentsInChildren<Image>();

			foreach(Image it in imageList){
			
				if(it.gameObject != gameObject){

					if(itemObj.GetComponent<DrawableItemScript>().m_iconImage){
						it.sprite = itemObj.GetComponent<DrawableItemScript>().m_iconImage;
					}
					else{

						it.sprite = itemObj.GetComponent<SpriteRenderer>().sprite;
					}
				}
			}

			obj.GetComponentInChildren<Text>().text = count;

			// Each cell starts 50 below its row and MoveToScriptForUI slides it up to y = m_posy.
			// The last queued reward goes to the right quarter and earlier ones to the left: a
			// panel 400 wide gives x = 100 or x = -100.
			obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(0,m_posy - 50);

			MoveToScriptForUI	moveto = obj.AddComponent<MoveToScriptForUI>();

			if(m_list.Count == 1){
				moveto.m_dest = new Vector3(m_panel.GetComponent<RectTransform>().sizeDelta.x / 4,m_posy,0);
			}
			else{
				moveto.m_dest = new Vector3((m_panel.GetComponent<RectTransform>().sizeDelta.x / 4) * -1,m_posy,0);
			}

			AutoShowForUI	ash = obj.AddComponent<AutoShowForUI>();

			ash.m_showThis = false;

			ash.setTime(0.1F,1.0f,true);

			Destroy(itemObj);
		}

		// The entry is dropped even when no object could be made for it, so such an entry only
		// costs one 40-frame wait.
		m_list.RemoveAt(0);

		m_timer = 40;
	}

	// Update is called once per frame
	void Update ()
	{
		if(m_timer < 0){
			return;
		}

		if(m_timer > 0){
			m_timer--;
			return;
		}

		if(m_list.Count > 0){
		
			showAReward();
		}
		else{
		
			for(int ii = 0;ii < m_buttonList.Count;ii++){
			
				GameObject	obj = m_buttonList[ii];

				obj.SetActive(true);

				AutoShowForUI	ash = obj.AddComponent<AutoShowForUI>();
			
				ash.setTime(0.1F,1.0f,true);
			}

			m_buttonList.Clear();

			gameObject.GetComponent<CommonMenusScript>().setButtons();
		}
	}
}
