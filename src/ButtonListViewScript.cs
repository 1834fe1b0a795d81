/*
 * Builds a grid of item buttons inside m_content, one for each GameObject in m_list, and handles
 * clicks on those buttons. updateButtons destroys the previous buttons and sizes the icons from
 * the content width. For each item it instantiates a priced or plain prefab, places it in rows,
 * and gives the prefab's ResButtonClickScript a reference back to this component.
 * onButtonDown(GameObject) opens one of two dialogs on the MapEditor's AutoMapShowScript for items
 * that take the priced path. Other items are registered with m_map and added to its menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ButtonListViewScript : MonoBehaviour
{
	/// <summary>
	/// Items in display order. addRes only appends to this list, so a change shows only after
	/// updateButtons runs again.
	/// </summary>
	public List<GameObject> m_list;
	public GameObject m_content;
	public AutoMapShowScript m_map;

	public ButtonListViewScript()
	{
	}

	public void	addRes( GameObject c_obj )
	{
		// Unity's bool conversion of a UnityEngine.Object is false for null and for destroyed
		// objects, so neither is added.
		if (c_obj)
			m_list.Add (c_obj);
	}

	public void onButtonDown(GameObject c_obj)
	{
		// The clicked object must carry a ButtonInfoScript. If its m_obj has no
		// DrawableItemScript, the click is ignored.
		ButtonInfoScript a_con = c_obj.GetComponent<ButtonInfoScript> ();
		DrawableItemScript drawableItem = a_con.m_obj.GetComponent<DrawableItemScript> ();
		if (drawableItem == null)
			return;

		// This is the same test updateButtons uses to pick the ResButtonPrice prefab, so priced
		// buttons open a dialog. The return below keeps them from reaching m_map.
		if (GDataClassScript.Instance.getItemCount (a_con.m_obj.GetComponent<DrawableItemScript> ().m_lid) < 1 && a_con.m_obj.GetComponent<DrawableItemScript> ().m_price > 0) 
		{
			// Only a strictly larger price opens the shortage dialog. With price 10 and 10 gems,
			// the buy dialog is shown.
			if (a_con.m_obj.GetComponent<DrawableItemScript> ().m_price > GDataClassScript.Instance.m_gemsCount) {
				// The map is looked up by object name here, not taken from m_map.
				AutoMapShowScript		t_map = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ();
				if (t_map) {
					t_map.m_ItemShowUI.GetComponent<CommonMenusScript> ().m_obj = a_con.m_obj;
					t_map.m_ItemShowUI.GetComponent<CommonMenusScript> ().m_text = "Your gems are not sufficient to activate this item, take adventures in the scenes of other players to get gems for free";
					t_map.m_ItemShowUI.GetComponent<CommonMenusScript> ().m_note = drawableItem.m_note;
					// Falls back to the SpriteRenderer's sprite, if any, when no icon is set.
					if (a_con.m_obj.GetComponent<DrawableItemScript> ().m_iconImage == null && a_con.m_obj.GetComponent<SpriteRenderer>()) {
						t_map.m_ItemShowUI.GetComponent<CommonMenusScript> ().m_image = a_con.m_obj.GetComponent<SpriteRenderer>().sprite;
					} else {
						t_map.m_ItemShowUI.GetComponent<CommonMenusScript> ().m_image = a_con.m_obj.GetComponent<DrawableItemScript> ().m_iconImage;
					}

					Camera.main.GetComponent<CameraConMainScript> ().showThisUI (t_map.m_ItemShowUI, GameObject.Find ("UIEditModeMask"));
				}
			} else {
				AutoMapShowScript		t_map = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ();
				if (t_map) {
					t_map.m_gameModeBuyUI.GetComponent<CommonMenusScript> ().m_obj = a_con.m_obj;
					t_map.m_gameModeBuyUI.GetComponent<CommonMenusScript> ().m_text = "Activating this item requires " + a_con.m_obj.GetComponent<DrawableItemScript> ().m_price.ToString () + " gems, and you currently have " + GDataClassScript.Instance.m_gemsCount.ToString() + " gems. Do you want to activate now?";
					t_map.m_gameModeBuyUI.GetComponent<CommonMenusScript> ().m_note = drawableItem.m_note;
					if (a_con.m_obj.GetComponent<DrawableItemScript> ().m_iconImage == null && a_con.m_obj.GetComponent<SpriteRenderer>()) {
						t_map.m_gameModeBuyUI.GetComponent<CommonMenusScript> ().m_image = a_con.m_obj.GetComponent<SpriteRenderer>().sprite;
					} else {
						t_map.m_gameModeBuyUI.GetComponent<CommonMenusScript> ().m_image = a_con.m_obj.GetComponent<DrawableItemScript> ().m_iconImage;
					}
					Camera.main.GetComponent<CameraConMainScript> ().showThisUI (t_map.m_gameModeBuyUI, GameObject.Find ("UIEditModeMask"));
				}
			}
			return;
		}
			

		if (drawableItem && drawableItem.m_note != null && drawableItem.m_note.Length > 0)
		{
			GDataClassScript.Instance.showNote (drawableItem.m_note);
		}
		// A negative index means the item is not registered yet, so it is added first. addtoMenu
		// then receives the index and whether it is already in the menus.
		int idx = m_map.isResAdded ( a_con.m_obj );
		if ( idx < 0 )
			idx = m_map.addToRes ( a_con.m_obj );
		m_map.addtoMenu ( idx, m_map.isResAtMenus(idx) );
		m_map.m_penSize = 1;
	}

	/// <summary>
	/// This overload has no body, so an event bound to it does nothing.
	/// </summary>
	public void onButtonDown(BaseEventData arg0)
	{
		
	}

	public void onButtonUp(BaseEventData arg0)
	{
		
	}

	public void	updateButtons()
	{
		// The result includes m_content's own RectTransform, which the check below skips. Destroy
		// takes effect at the end of the frame, so the old buttons still exist while new ones are
		// added.
		RectTransform[]	a_subs = m_content.GetComponentsInChildren<RectTransform> ();
		foreach (RectTransform k in a_subs)
		{
			GameObject	a_obj = k.gameObject;
			if ( a_obj && (a_obj != m_content) )
				Destroy (a_obj);
		}

		RectTransform	a_cont_rect = m_content.GetComponent<RectTransform>();
		// Resets the content to the origin and copies this object's size before the layout is
		// worked out from that width.
		a_cont_rect.anchoredPosition = new Vector2 ( 0, 0 );
		a_cont_rect.sizeDelta = gameObject.GetComponent<RectTransform> ().sizeDelta;
		float	margin = 3;	//margin
		// The icon takes a seventh of the usable width. columns then fits as many icons as leave
		// gaps of at least 4 px, which gives six columns once the width exceeds 202. For example,
		// at width 706 the icon is 100, columns is 6 and each gap is (700-600)/7, about 14.3.
		float	icon_size = (a_cont_rect.sizeDelta.x - margin * 2 ) / 7.0f;
		float	iconOffSizeHalf = icon_size * 0.5f;
		float	iconOffSize = 4;
		int		columns = (int)((a_cont_rect.sizeDelta.x - margin * 2) / (icon_size + iconOffSize));
		// Spreads the leftover width evenly over columns+1 gaps, both edges included.
		iconOffSize = (a_cont_rect.sizeDelta.x - margin * 2 - columns * icon_size) / (columns + 1);
		float	cur_posx = iconOffSize + margin;
		// y grows negative downward, so rows are placed below the top edge.
		float	cur_posy = 0 - iconOffSize - margin;

		foreach (GameObject a in m_list)
		{
			GameObject obj;
			if ( GDataClassScript.Instance.getItemCount (a.GetComponent<DrawableItemScript> ().m_lid) < 1 && a.GetComponent<DrawableItemScript> ().m_price > 0 )
			{
				obj = Resources.Load("ResButtonPrice") as GameObject;
			}
			else
			{
				obj = Resources.Load("ResButton") as GameObject;
			}
			// Resources.Load returns the prefab asset, and only this clone is parented and edited.
			obj = Instantiate(obj);
			obj.transform.parent = m_content.transform;
			
			RectTransform	cur_rect = obj.GetComponent<RectTransform>();
			cur_rect.anchoredPosition = new Vector2 ( cur_posx, cur_posy );
			cur_rect.sizeDelta = new Vector2 ( icon_size, icon_size );
			
			ButtonInfoScript	a_button = obj.GetComponent<ButtonInfoScript>();
			// Every button gets the same ID "tiled" and, further down, index 0. The item itself is
			// told apart through m_obj.
			a_button.m_buttonID = "tiled";
			a_button.m_obj = a;
			if (a.GetComponent<DrawableItemScript> ().m_iconImage) {
				a_button.m_image.GetComponent<Image> ().sprite = a.GetComponent<DrawableItemScript> ().m_iconImage;
			}
			else
			{
				SpriteRenderer	b_render = a.GetComponent<SpriteRenderer>();
				if (b_render) {
					a_button.m_image.GetComponent<Image> ().sprite = b_render.sprite;
				}
			}
			if (GDataClassScript.Instance.getItemCount (a.GetComponent<DrawableItemScript> ().m_lid) < 1 && a.GetComponent<DrawableItemScript> ().m_price > 0) 
			{
				// Offsets are tenths of icon_size. At icon 100, the image sits at (25,-10) with
				// size 50, the bottom icon at (30,-71) with size 20, and the price text at
				// (56,-71) with size 40x60.
				a_button.m_image.GetComponent<RectTransform> ().anchoredPosition = new Vector2 ( icon_size / 10.0f * 2.5f, icon_size / 10.0f * -1.0f );
				a_button.m_image.GetComponent<RectTransform> ().sizeDelta = new Vector2 ( iconOffSizeHalf, iconOffSizeHalf );
				a_button.m_bottomIcon.GetComponent<RectTransform> ().anchoredPosition = new Vector2 ( icon_size / 10.0f * 3f, icon_size / 10.0f * -7.1f );
				a_button.m_bottomIcon.GetComponent<RectTransform> ().sizeDelta = new Vector2 ( icon_size / 10.0f * 2.0f, icon_size / 10.0f * 2.0f );

				a_button.m_bottomText.GetComponent<RectTransform> ().anchoredPosition = new Vector2 ( icon_size / 10.0f * 5.6f, icon_size / 10.0f * -7.1f );
				a_button.m_bottomText.GetComponent<RectTransform> ().sizeDelta = new Vector2 ( icon_size / 10.0f * 4.0f, icon_size / 10.0f * 6.0f );
				a_button.m_bottomText.GetComponent<Text> ().fontSize = 29;
				a_button.m_bottomText.GetComponent<Text> ().text = a.GetComponent<DrawableItemScript> ().m_price.ToString();
				a_button.showPrice ();
			}
			else
			{
				// At icon 100, the image sits at (25,-25) with size 50, and the price parts are
				// hidden.
				a_button.m_image.GetComponent<RectTransform> ().anchoredPosition = new Vector2 ( icon_size / 10.0f * 2.5f, icon_size / 10.0f * -2.5f );
				a_button.m_image.GetComponent<RectTransform> ().sizeDelta = new Vector2 ( iconOffSizeHalf, iconOffSizeHalf );
				a_button.hidePrice ();
			}
			a_button.m_buttonIndex = 0;
			
			cur_posx += icon_size + iconOffSize;
			// Wraps when one more icon and gap would pass the width. At width 706, items start at
			// x 17.29 and step by 114.29, so the seventh item starts a new row.
			if ( cur_posx + icon_size + iconOffSize > a_cont_rect.sizeDelta.x )
			{
				cur_posx = iconOffSize + margin;
				cur_posy -= icon_size + iconOffSize;
			}
			obj.GetComponent<ResButtonClickScript>().m_info = this;
		}
		// The height is how far down cur_posy reached, plus one icon and one gap. With an empty
		// list at width 706, that is 17.29 + 100 + 14.29, about 131.6.
		a_cont_rect.sizeDelta = new Vector2(a_cont_rect.sizeDelta.x, ( (cur_posy-icon_size-iconOffSize) * -1 ));
	}

}
