/*
 * Drives a UI menu panel. setButtons, run from Start, copies m_image, m_text and m_note into their
 * display objects and hooks each descendant Button to onButtonClick through a PointerClick
 * EventTrigger. onButtonClick dispatches on the clicked object's name to scene loads, map actions
 * on the MapEditor object, purchases against GDataClassScript.Instance, or URL opens. onWait and
 * onWaitEnd set m_waiting, which makes onButtonClick ignore clicks, and attach hide or show
 * components to the buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CommonMenusScript : MonoBehaviour
{

	public GameObject m_closeButton;
	public Sprite m_image;
	public GameObject m_imageObj;
	public GameObject m_textObj;
	public GameObject m_noteObj;
	public Dictionary<string, string> m_data;
	public string m_text = string.Empty;
	public string m_note = string.Empty;
	public GameObject m_obj;
	public GameObject m_waitIcon;

	/// <summary>
	/// Set by onWait and cleared by onWaitEnd; while true, onButtonClick returns before reading the
	/// event.
	/// </summary>
	bool m_waiting;


	void Start ()
	{
		setButtons ();
	}



	public void setButtons ()
	{
		// The sprite is copied only when both the target and m_image exist, so an unset m_image
		// keeps the Image's current sprite.
		if (m_imageObj && m_image) {
			m_imageObj.GetComponent<Image> ().sprite = this.m_image;
		}

		if (m_textObj) {
			m_textObj.GetComponent<Text> ().text = this.m_text;
		}

		if (m_noteObj) {
			m_noteObj.GetComponent<Text> ().text = this.m_note;
		}

		// GetComponentsInChildren includes this object itself and any nested menus; the two checks
		// below skip both.
		Button[] its = this.gameObject.GetComponentsInChildren<Button> ();

		foreach (Button it in its) {

			GameObject bo = it.gameObject;

			if (bo && bo != this.gameObject) {


				// A button carrying its own CommonMenusScript wires its own children, so it is
				// left alone here.
				if (bo.GetComponent<CommonMenusScript> ()) {
					continue;
				}

				if (bo) {
					EventTrigger trigger = bo.GetComponent<EventTrigger> ();
					if (trigger == null) {
						trigger = bo.AddComponent<EventTrigger> ();
					}

					// Replacing the list drops any entries set in the editor, so each button fires
					// only onButtonClick.
					trigger.triggers = new List<EventTrigger.Entry> ();

					EventTrigger.Entry entry = new EventTrigger.Entry ();
					entry.eventID = EventTriggerType.PointerClick;
					entry.callback = new EventTrigger.TriggerEvent ();

					UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonClick);
					entry.callback.AddListener (callback);

					trigger.triggers.Add (entry);
				} else {
					Debug.Log ("not load close button");
				}

			}
		}
	}

	/// <summary>
	/// Each branch compares the name with a distinct literal, so at most one runs; an unlisted name
	/// does nothing.
	/// </summary>
	void onButtonClick (BaseEventData eventData)
	{
	
		if (m_waiting) {
			return;
		}

		// The name comes from eventData.selectedObject; a null object skips every branch.
		GameObject obj = eventData.selectedObject;

		if (obj) {
			Debug.Log ("button: " + obj.name);

			string buttonName = obj.name;

			if (buttonName == "BackButton") {
				Camera.main.GetComponent<CameraConMainScript> ().hideThisUI (this.gameObject);
			}

			if (buttonName == "ToEditModeButton") {

				Camera.main.GetComponent<CameraConMainScript> ().hideThisUI (this.gameObject);
				GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().gotoEditorMode ();

			}

			if (buttonName == "MainMenuButton") {

				// Time.timeScale is set back to 1 before each scene load or map restart here, so
				// the next play runs at normal speed.
				Time.timeScale = 1;
				Application.LoadLevel ("TilteScene");

			}

			if (buttonName == "SubmitButton") {
			}

			if (buttonName == "NextGameButton") {

				Time.timeScale = 1;

				GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().searchMap ();
				Camera.main.GetComponent<CameraConMainScript> ().hideThisUI (this.gameObject);

			}

			if (buttonName == "RetryButton") {

				Time.timeScale = 1;

				GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().retryMap ();
				Camera.main.GetComponent<CameraConMainScript> ().hideThisUI (this.gameObject);

			}

			if (buttonName == "StartGameButton") {

				// SceneInfo is kept alive through the load with its m_command set to the mode
				// name, so it reaches the maptest scene; if it is absent, the scene still loads
				// without a command.
				GameObject scene = GameObject.Find ("SceneInfo");//DontDestroyOnLoad
				if (scene) {
					SceneLoadConfigScript sls = scene.GetComponent<SceneLoadConfigScript> ();
					sls.m_command = "searchMode";
					Object.DontDestroyOnLoad (scene);//any sence of SceneLoadConfigScript will not be destoryed.
				}

				Time.timeScale = 1;
				Application.LoadLevel ("maptest");

			}


			if (buttonName == "RewardButton") {

				GameObject scene = GameObject.Find ("SceneInfo");//DontDestroyOnLoad
				if (scene) {
					SceneLoadConfigScript sls = scene.GetComponent<SceneLoadConfigScript> ();
					sls.m_command = "rewardMode";
					Object.DontDestroyOnLoad (scene);//any sence of SceneLoadConfigScript will not be destoryed.
				}

				Time.timeScale = 1;
				Application.LoadLevel ("maptest");
			}

			if (buttonName == "Note") {

				GameObject scene = GameObject.Find ("TitleSceneScript");
				if (scene) {
					TitleSceneMainScript ts = scene.GetComponent<TitleSceneMainScript> ();
					ts.onShowNote ();
				}

			}

			if (buttonName == "EditMapButton") {

				GameObject scene = GameObject.Find ("SceneInfo");//DontDestroyOnLoad
				if (scene) {
					SceneLoadConfigScript sls = scene.GetComponent<SceneLoadConfigScript> ();
					sls.m_command = "editMode";
					Object.DontDestroyOnLoad (scene);//any sence of SceneLoadConfigScript will not be destoryed.
				}

				Time.timeScale = 1;
				Application.LoadLevel ("maptest");
			}


			// resetMap runs before gotoEditorMode; if MapEditor is missing, only the panel hides.
			if (buttonName == "ResetMapButton") {
				GameObject edit = GameObject.Find ("MapEditor");

				if (edit) {
					edit.GetComponent<AutoMapShowScript> ().resetMap ();
					edit.GetComponent<AutoMapShowScript> ().gotoEditorMode ();
				}

				Camera.main.GetComponent<CameraConMainScript> ().hideThisUI (this.gameObject);
			}


			if (buttonName == "BuyButton") {


				if (m_obj) {
					DrawableItemScript script = m_obj.GetComponent<DrawableItemScript> ();

					if (script) {

						// Example: a price of 50 with 30 gems shows the note and changes nothing;
						// with 80 gems, 30 remain, one item is added and the data is saved.
						if ((int)script.m_price > GDataClassScript.Instance.m_gemsCount) {
							GDataClassScript.Instance.showNote ("Your gems are not sufficient to activate this item, take adventures in the scenes of other players to get gems for free");
						} else {
							GDataClassScript.Instance.m_gemsCount -= (int)script.m_price;
							GDataClassScript.Instance.saveToServer ();

							GDataClassScript.Instance.addItem (script.m_lid, script.m_resSceneIndex, "simple", 1);

							GDataClassScript.Instance.saveToServer ();
							GDataClassScript.Instance.updateUI ();

							Camera.main.GetComponent<CameraConMainScript> ().hideThisUI (this.gameObject);
							GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().m_resListUI.GetComponent<ButtonListViewScript> ().updateButtons ();
						}
					}
				}

			}

			if (buttonName == "UpdateButton") {

				Application.OpenURL (GDataClassScript.Instance.m_updateUrl);
				return;

			}

			if (buttonName == "ShareButton") {

				Application.OpenURL (GDataClassScript.Instance.m_marketingUrl);
				return;
			}

		}
	}

	/// <summary>
	/// Each call adds a new AutoHideUIScript to every child button, with m_showThis true and speed
	/// 0.1.
	/// </summary>
	public void onWait ()
	{
		m_waiting = true;

		if (m_waitIcon) {
			m_waitIcon.SetActive (true);
		}

		Button[] buttons = this.GetComponentsInChildren<Button> ();
		foreach (Button bt in buttons) {

			if (bt.gameObject != this.gameObject) {

				AutoHideUIScript script = bt.gameObject.AddComponent<AutoHideUIScript> ();
				script.m_showThis = true;
				script.m_speed = 0.1f;
			}
		}

	}

	/// <summary>
	/// Clears m_waiting and adds an AutoShowForUI to each child button, set via setTime(0.1f, 1f,
	/// true).
	/// </summary>
	public void onWaitEnd ()
	{
		m_waiting = false;

		if (m_waitIcon) {
			m_waitIcon.SetActive (false);
		}

		Button[] buttons = this.GetComponentsInChildren<Button> ();
		foreach (Button bt in buttons) {
			if (bt.gameObject != this.gameObject) {

				AutoShowForUI script = bt.gameObject.AddComponent<AutoShowForUI> ();
				script.setTime (0.1f, 1f, true);

			}
		}
	}
}
