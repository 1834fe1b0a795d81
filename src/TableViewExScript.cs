/*
 * Builds a column of five category cells inside m_content and, when one is chosen, fills
 * m_buttonList with that category's resource prefabs taken from m_resManager. relist drops all old
 * cells, adds the five cells in order, selects the first and fills the list for it. Clicks arrive
 * through the two onButtonDown overloads, which change m_curIndex, recolour the cells and refill
 * m_buttonList. m_list and m_curIndex are shared by every method, and each cell's m_buttonIndex
 * equals its position in m_list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TableViewExScript : MonoBehaviour {
	/// <summary>
	/// Cells in creation order; reloadButtons looks up the selected cell here by m_curIndex, so the
	/// order must match each cell's m_buttonIndex.
	/// </summary>
	public List<GameObject> m_list;				// table list object
	public GameObject m_content;				// reload button group
	public ResManagerScript m_resManager;		// res manager
	public ButtonListViewScript 	m_buttonList;		// button list
	/// <summary>
	/// Selected cell; reloadButtons does nothing while it is outside 0..m_list.Count-1.
	/// </summary>
	private int m_curIndex;						// current index
	private float m_cellHeight = 66f;				// cell height

	// Use this for initialization
	void Start () {
		// The division is on integers before the float conversion, so a 1080-pixel screen gives
		// 77, not 77.14; the 66 default holds only until Start runs.
		m_cellHeight = Screen.height / 14;
	}
	
	// Auto reload
	public void relist() {
		// Rebuilds from scratch, so calling relist twice still leaves five entries in m_list, not
		// ten.
		clearAll();

		// initialize
		if (m_list == null) {
			m_list = new List<GameObject>();
		}
		
		// cell group
		addCell("Common", "common");
		addCell("Ground and Box", "groundAndBox");
		addCell("Obstacle", "traverse");
		addCell("Enemy", "enemy");
		addCell("Adornment", "image");

		// update button color
		m_curIndex = 0;
		// Selection returns to the first cell ("common") on every rebuild, before colouring and
		// filling.
		updateButtonColor();

		// update buttons
		reloadButtons();
	}
	
	// Called every frame
	void Update () {
	}

	// Clear all
	private void clearAll() {
		// initialize
		if (m_list == null) {
			m_list = new List<GameObject>();
		}
		
		// clear all
		m_list.Clear();
		
		// The result includes m_content's own RectTransform, which the check below skips; Destroy
		// removes children at the end of the frame, not at once.
		RectTransform[] buttonGroup = m_content.GetComponentsInChildren<RectTransform>();		
		foreach(RectTransform info in buttonGroup) {
			GameObject goChild = info.gameObject;
			if (goChild && goChild != m_content) {
				Destroy(goChild);
			}
		}
	}

	// Update button color
	void updateButtonColor() {
		// The selected cell turns grey (100/255) at half alpha; every other cell gets alpha 0 and
		// so shows no fill.
		ButtonInfoScript[] buttonGroup = this.gameObject.GetComponentsInChildren<ButtonInfoScript>();		
		foreach(ButtonInfoScript info in buttonGroup) {
			GameObject goChild = info.gameObject;
			if (goChild && goChild != this.gameObject) {
				if (m_curIndex == info.m_buttonIndex) {
					goChild.GetComponent<Image>().color = new Color (100.0f/255, 100.0f/255, 100.0f/255, 0.5f);
				}
				else {
					goChild.GetComponent<Image>().color = new Color (68.0f/255, 68.0f/255, 68.0f/255, 0.0f/255);
				}
			}
		}
	}
	
	// cell on button down
	public void onButtonDown(GameObject c_obj) {
		// Refills by resource type through reloadButtons, unlike the BaseEventData overload, which
		// fills by theme.
		ButtonInfoScript buttonInfo = c_obj.GetComponent<ButtonInfoScript>();
		m_curIndex = buttonInfo.m_buttonIndex;
		updateButtonColor();

		// show buttons
		reloadButtons();
	}

	public void onButtonDown(BaseEventData arg0) {
		// The clicked cell comes from the event's selectedObject; its ButtonInfoScript supplies
		// both the theme key and the new index.
		GameObject goChild = arg0.selectedObject;
		ButtonInfoScript buttonInfo = goChild.GetComponent<ButtonInfoScript>();

		// Fills the list with getResInTheme for the cell's m_buttonID and skips reloadButtons
		// entirely.
		m_buttonList.m_list = m_resManager.getResInTheme(buttonInfo.m_buttonID);
		m_buttonList.updateButtons();

		m_curIndex = buttonInfo.m_buttonIndex;
		updateButtonColor();
	}

	// on button up
	public void onButtonUp(BaseEventData arg0) {
	}

	void reloadButtons() {
		if( m_curIndex >= 0 && m_curIndex < m_list.Count ) {
			GameObject goChild = m_list[m_curIndex];
			ButtonInfoScript buttonInfo = goChild.GetComponent<ButtonInfoScript>();
			if (buttonInfo) {
				// "common" lists the player prefabs first, then ten objects made through
				// makeObject from indices looked up in the current map theme.
				if (buttonInfo.m_buttonID == "common" ) { // Common
					m_buttonList.m_list.Clear();
					List<GameObject> list = m_resManager.getResByType("player");
					foreach(GameObject p in list) {
						m_buttonList.m_list.Add(p);
					}
					// Needs an object named MapEditor with AutoMapShowScript in the scene; its
					// m_mapTheme picks which themed objects are built.
					string themeName = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_mapTheme;
					m_buttonList.addRes(m_resManager.makeObject(m_resManager.getIndexByTheme(themeName,"g") ) );
					m_buttonList.addRes(m_resManager.makeObject(m_resManager.getIndexByTheme(themeName,"bs") ) );
					m_buttonList.addRes(m_resManager.makeObject(m_resManager.getIndexByTheme(themeName,"boxB") ) );
					m_buttonList.addRes(m_resManager.makeObject(m_resManager.getIndexByTheme(themeName,"b") ) );
					m_buttonList.addRes(m_resManager.makeObject(m_resManager.getIndexByTheme(themeName,"o") ) );
					m_buttonList.addRes(m_resManager.makeObject(m_resManager.getIndexByTheme(themeName,"gr") ) );
					m_buttonList.addRes(m_resManager.makeObject(m_resManager.getIndexByTheme(themeName,"c") ) );
					m_buttonList.addRes(m_resManager.makeObject(m_resManager.getIndexByTheme(themeName,"e") ) );
					m_buttonList.addRes(m_resManager.makeObject(m_resManager.getIndexByTheme(themeName,"rs") ) );
					m_buttonList.addRes(m_resManager.makeObject(m_resManager.getIndexByTheme(themeName,"rbox") ) );
					m_buttonList.updateButtons();
				}
				else if (buttonInfo.m_buttonID == "groundAndBox") {	// ground and box
					// Several resource types are joined in a fixed order, so ground prefabs come
					// before box prefabs in the list.
					m_buttonList.m_list.Clear();
					List<GameObject> list = m_resManager.getResByType("ground");
					foreach(GameObject p in list) {
						m_buttonList.m_list.Add(p);
					}
					list = m_resManager.getResByType("owground");
					foreach(GameObject p in list) {
						m_buttonList.m_list.Add(p);
					}
					list = m_resManager.getResByType("bground");
					foreach(GameObject p in list) {
						m_buttonList.m_list.Add(p);
					}
					list = m_resManager.getResByType("box");
					foreach(GameObject p in list) {
						m_buttonList.m_list.Add(p);
					}
					m_buttonList.updateButtons();
				}
				else if (buttonInfo.m_buttonID == "image") {
					m_buttonList.m_list.Clear();
					List<GameObject> list = m_resManager.getResByType("light");
					foreach(GameObject p in list) {
						m_buttonList.m_list.Add(p);
					}
					list = m_resManager.getResByType("image");
					foreach(GameObject p in list) {
						m_buttonList.m_list.Add(p);
					}
					list = m_resManager.getResByType("effect");
					foreach(GameObject p in list) {
						m_buttonList.m_list.Add(p);
					}
					list = m_resManager.getResByType("grass");
					foreach(GameObject p in list) {
						m_buttonList.m_list.Add(p);
					}
					m_buttonList.updateButtons();
				}
				else {
					// Any other cell uses its m_buttonID directly as the resource type, so the
					// "traverse" and "enemy" cells list resources of those types.
					m_buttonList.m_list.Clear();
					List<GameObject> list = m_resManager.getResByType(buttonInfo.m_buttonID);
					foreach(GameObject p in list) {
						m_buttonList.m_list.Add(p);
					}
					m_buttonList.updateButtons();
				}
			}
		}
	}

	// Add cell to content view
	private void addCell(string str, string c_group) {
		// Clones the TableViewCell prefab loaded from a Resources folder and puts the clone under
		// m_content.
		GameObject objCell = (GameObject)Resources.Load("TableViewCell");
		objCell = Instantiate(objCell);
		objCell.transform.parent = m_content.transform;
		RectTransform objRectTransform = objCell.GetComponent<RectTransform>();
		
		// The count before Add stacks cells downward: the third cell (count 2) sits at y = -2 *
		// cellHeight, -154 when the height is 77.
		objRectTransform.anchoredPosition = new Vector3(0,-m_list.Count * m_cellHeight, 0);
	    objRectTransform.sizeDelta = new Vector2 (Screen.width / 5, m_cellHeight);
		
		objCell.GetComponentInChildren<Text>().fontSize = (int)(m_cellHeight * 0.5f);
		objCell.GetComponentInChildren<Text>().text = str;

		// Content height grows to hold the new cell; after the fifth addCell it is 5 * cellHeight.
		m_content.GetComponent<RectTransform>().sizeDelta = new Vector2(m_content.GetComponent<RectTransform>().sizeDelta.x, m_cellHeight*(m_list.Count + 1));

		// Read before the Add below, so the index equals this cell's position in m_list.
		objCell.GetComponent<ButtonInfoScript>().m_buttonIndex = m_list.Count;
		objCell.GetComponent<ButtonInfoScript>().m_buttonID = c_group;
		
		//添加回调
		objCell.GetComponent<TableViewCellClickScript>().m_info = this;
		
		m_list.Add(objCell);
	}
}
