/*
 * Debug start menu that sets up shared login state and then starts the game in a chosen mode.
 * Start stores the device identifier, and each of six user buttons logs in as fixed test account N
 * with its own map folder under persistent data. The register and login buttons forward to the
 * GDataClassScript singleton. The two mode buttons put a command on the SceneInfo object, keep
 * that object alive and load the "maptest" scene. State moves between scenes through
 * GDataClassScript.Instance and SceneInfo's SceneLoadConfigScript.
 */
using UnityEngine;
using System.IO;

public class TestModeScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// A null identifier is replaced by an empty string, so m_driveId is never null once Start
		// has run.
		GDataClassScript.Instance.m_driveId = SystemInfo.deviceUniqueIdentifier;
		if( GDataClassScript.Instance.m_driveId == null ) {
			GDataClassScript.Instance.m_driveId = "";
		}

		// Enables m_pushMsg on the shared data object when the menu starts.
		GDataClassScript.Instance.m_pushMsg = true;
	}
	
	// Update is called once per frame
	void Update () {
	}

	// Button sys1
	public void onUser1Button() {
		// Every user handler does the same steps for its own N: user ID "sysN", debug name "abcN",
		// copied into m_username.
		GDataClassScript.Instance.m_debugUser = 1;
		GDataClassScript.Instance.m_curUserID = "sys" + GDataClassScript.Instance.m_debugUser;
		GDataClassScript.Instance.m_debugUsername = "abc" + GDataClassScript.Instance.m_debugUser;
		GDataClassScript.Instance.m_username = GDataClassScript.Instance.m_debugUsername;
		
		// For N=1 the folder is persistentDataPath + "/user1/", so each test account keeps its own
		// map.xml.
		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder = Application.persistentDataPath + "/user" + GDataClassScript.Instance.m_debugUser + "/";
		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapName = "map.xml";
		// CreateDirectory does nothing when the folder already exists, so pressing the button
		// again does not fail.
		Directory.CreateDirectory(GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder);
		
		// login is called last, once the singleton and SceneInfo hold this user's values.
		GDataClassScript.Instance.login();
	}
	
	// Button sys2
	public void onUser2Button() {
		// Same steps as onUser1Button with N=2, giving folder "/user2/".
		GDataClassScript.Instance.m_debugUser = 2;
		GDataClassScript.Instance.m_curUserID = "sys" + GDataClassScript.Instance.m_debugUser;
		GDataClassScript.Instance.m_debugUsername = "abc" + GDataClassScript.Instance.m_debugUser;
		GDataClassScript.Instance.m_username = GDataClassScript.Instance.m_debugUsername;
		
		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder = Application.persistentDataPath + "/user" + GDataClassScript.Instance.m_debugUser + "/";
		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapName = "map.xml";
		Directory.CreateDirectory(GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder);
		
		GDataClassScript.Instance.login();
	}

	// Button sys3
	public void onUser3Button() {
		// Same steps with N=3.
		GDataClassScript.Instance.m_debugUser = 3;
		GDataClassScript.Instance.m_curUserID = "sys" + GDataClassScript.Instance.m_debugUser;
		GDataClassScript.Instance.m_debugUsername = "abc" + GDataClassScript.Instance.m_debugUser;
		GDataClassScript.Instance.m_username = GDataClassScript.Instance.m_debugUsername;

		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder = Application.persistentDataPath + "/user" + GDataClassScript.Instance.m_debugUser + "/";
		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapName = "map.xml";
		Directory.CreateDirectory(GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder);
		
		GDataClassScript.Instance.login();
	}

	// Button sys4
	public void onUser4Button() {
		// Same steps with N=4.
		GDataClassScript.Instance.m_debugUser = 4;
		GDataClassScript.Instance.m_curUserID = "sys" + GDataClassScript.Instance.m_debugUser;
		GDataClassScript.Instance.m_debugUsername = "abc" + GDataClassScript.Instance.m_debugUser;
		GDataClassScript.Instance.m_username = GDataClassScript.Instance.m_debugUsername;
		
		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder = Application.persistentDataPath + "/user" + GDataClassScript.Instance.m_debugUser + "/";
		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapName = "map.xml";
		Directory.CreateDirectory(GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder);
		
		GDataClassScript.Instance.login();
	}

	// Button sys5
	public void onUser5Button() {
		// Same steps with N=5.
		GDataClassScript.Instance.m_debugUser = 5;
		GDataClassScript.Instance.m_curUserID = "sys" + GDataClassScript.Instance.m_debugUser;
		GDataClassScript.Instance.m_debugUsername = "abc" + GDataClassScript.Instance.m_debugUser;
		GDataClassScript.Instance.m_username = GDataClassScript.Instance.m_debugUsername;
		
		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder = Application.persistentDataPath + "/user" + GDataClassScript.Instance.m_debugUser + "/";
		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapName = "map.xml";
		Directory.CreateDirectory(GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder);
		
		GDataClassScript.Instance.login();
	}

	// Button sys6
	public void onUser6Button() {
		// Same steps with N=6, the last preset account.
		GDataClassScript.Instance.m_debugUser = 6;
		GDataClassScript.Instance.m_curUserID = "sys" + GDataClassScript.Instance.m_debugUser;
		GDataClassScript.Instance.m_debugUsername = "abc" + GDataClassScript.Instance.m_debugUser;
		GDataClassScript.Instance.m_username = GDataClassScript.Instance.m_debugUsername;

		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder = Application.persistentDataPath + "/user" + GDataClassScript.Instance.m_debugUser + "/";
		GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapName = "map.xml";
		Directory.CreateDirectory(GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>().m_mapFolder);

		GDataClassScript.Instance.login();
	}

	public void onRegisterButton() {
		// Registers with whatever user fields the singleton already holds; nothing is set here.
		GDataClassScript.Instance.register();
	}

	public void onLoginButton() {
		// Logs in with the current singleton values, with no user preset applied.
		GDataClassScript.Instance.login();
	}

	// Button:In map editor
	public void onButton() {
		GameObject sceneInfo = GameObject.Find("SceneInfo");
		// Without a SceneInfo object the scene still loads, but with no command set.
		if( sceneInfo ) {
			SceneLoadConfigScript info = sceneInfo.GetComponent<SceneLoadConfigScript>();
			info.m_command = "editorMode";
			// Keeps SceneInfo alive through LoadLevel so the next scene can read m_command.
			DontDestroyOnLoad(sceneInfo);
		}
		
		// Resets time to normal speed in case it was paused or scaled before leaving this menu.
		Time.timeScale = 1;
		Application.LoadLevel("maptest");
	}

	// Button: Player mode
	public void onPlayerButton() {
        GameObject sceneInfo = GameObject.Find("SceneInfo");
		if( sceneInfo ) {
			SceneLoadConfigScript info = sceneInfo.GetComponent<SceneLoadConfigScript>();
			// Differs from onButton only in the command string passed to the loaded scene.
			info.m_command = "searchMode";
			DontDestroyOnLoad(sceneInfo);
		}
		
		Time.timeScale = 1;
		Application.LoadLevel("maptest");
	}
}
