/*
 * Keeps one persistent object holding the player's account, counters, owned items, common sounds
 * and links to the loaded scene's HUD. Awake builds a device-based identity and, if a nickname was
 * saved earlier, logs in with the device ID as both user ID and password, signing up when no such
 * account exists. loaded copies the cloud row into the fields and fetches the item rows and map
 * count in the background. Gameplay code changes the counters and items locally, and saveToServer
 * writes them back. linkToUI must run in each scene so that updateUI and the notes can find that
 * scene's texts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LeanCloud;

/// <summary>
/// The game's global data: the account and its cloud row, coins, gems, score and owned items,
/// the scene's counters and timer, the common sounds, and the note label and HUD texts of the
/// scene that is loaded. One instance, kept across scene loads.
/// </summary>
public class GDataClassScript : MonoBehaviour
{
	/// <summary>
	/// The instance that Instance hands out; Awake fills it only while it is empty, so a later copy
	/// never replaces the first.
	/// </summary>
	static GDataClassScript s_instance;

	public static GDataClassScript Instance
	{
		get
		{
			// Created on first use: the new object is kept across scene loads, and AddComponent
			// runs Awake, which already stores the component before the assignment below.
			if (s_instance == null)
			{
				GameObject obj = new GameObject("GDataClass");
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<GDataClassScript>();
			}
			return s_instance;
		}
	}

	public int m_logined;
	public bool m_autoName;
	public string m_username = string.Empty;
	public int m_userNumber;
	public string m_curUserID;
	public int m_debugUser;
	public string m_debugUsername;
	public string m_driveId;
	public bool m_pushMsg;

	public long m_coinsCount;
	public long m_scoreCount;
	public long m_sceneCoinsCount;
	public long m_sceneScoreCount;
	public int m_gemsCount;
	public int m_sceneAllCoinsCount;
	/// <summary>
	/// Counts FixedUpdate calls, so it advances once per physics step, not per second or per frame.
	/// </summary>
	public long m_timer;
	public bool m_coinsBagPuted;
	public int m_playerHP = 3;
	public string curScene;

	// The size of a fresh map, in cells.
	public int m_curMapWidth = 100;
	public int m_curMapHeight = 50;
	// The range searchMap draws a map number from; below -1 the maximum is the map count.
	public long m_mapNmuberMin = 0;
	public long m_mapNumberMax = -2;
	public long m_mapCount;

	public string m_updateUrl = string.Empty;
	public string m_marketingUrl = string.Empty;

	public AudioSource m_commonUnAtkSound;
	public AudioSource m_eatCoinsSound;
	public AudioSource m_rewardSound;
	public AudioSource m_levelUpSound;
	public AudioSource m_levelSuccessSound;

	// The owned items: one "items" row a kind of item, as AVOSCloudTestScript stores them.
	Dictionary<string, AVObject> m_items = new Dictionary<string, AVObject>();
	AVUser m_user;

	GameObject m_noteLabel;
	Text m_coinsText;
	Text m_scoreText;
	Text m_gemsText;
	Text m_userCoinsText;

	static Dictionary<string, string> s_notes = new Dictionary<string, string>
	{
		{ "ui/ui_6", "Press A to save" },
		{ "ui/ui_7", "Saved" },
	};

	void Awake()
	{
		if (s_instance == null) s_instance = this;
		// The device identifier serves as the account's user ID and, through password(), as its
		// password, so one device always reaches the same account.
		m_driveId = SystemInfo.deviceUniqueIdentifier;
		m_curUserID = m_driveId;
		string number = PlayerPrefs.GetString("userNumber");
		if (number.Length == 0)
		{
			// A first run draws a number from 10000 to 99999 (the int upper bound is exclusive)
			// and saves it, so later runs read the same number back.
			number = UnityEngine.Random.Range(10000, 100000).ToString();
			PlayerPrefs.SetString("userNumber", number);
			PlayerPrefs.Save();
		}
		m_userNumber = int.Parse(number);
		// A nickname saved earlier logs its account in.
		string name = PlayerPrefs.GetString("username");
		if (name.Length > 0)
		{
			m_username = name;
			loginOrRegister();
		}
	}

	void FixedUpdate()
	{
		m_timer++;
	}

	string password()
	{
		return m_driveId;
	}

	public void login()
	{
		logIn(false);
	}

	public void loginOrRegister()
	{
		logIn(true);
	}

	void logIn(bool c_register)
	{
		// The nickname is captured now because loaded() overwrites m_username with the cloud's
		// nickname; in register mode it is put back and written to the cloud, so the local name
		// wins.
		string name = m_username;
		AVUser.LogInAsync(m_curUserID, password()).ContinueWith(t =>
		{
			if (t.IsFaulted)
			{
				// The task's exception wraps the cloud error; only a missing user in register mode
				// leads on to sign-up, and every other failure just shows a note.
				AVException e = t.Exception.InnerException as AVException;
				if (c_register && e != null && e.Code == AVException.ErrorCode.UserNotFound)
				{
					register();
				}
				else
				{
					showNote("Login failed");
				}
				return;
			}
			loaded(t.Result);
			if (c_register)
			{
				m_username = name;
				m_user["nickname"] = m_username;
				m_user.SaveAsync();
				PlayerPrefs.SetString("username", m_username);
				PlayerPrefs.Save();
				updateUI();
			}
		});
	}

	public void register()
	{
		// The new account is named by the device ID, starts with zero coins, gems and score, and
		// asks for messages only when m_pushMsg is set; loaded() then reads these same fields
		// back.
		AVUser user = new AVUser();
		user.Username = m_curUserID;
		user.Password = password();
		user["playername"] = m_curUserID;
		user["nickname"] = m_username;
		user["coins"] = 0;
		user["gems"] = 0;
		user["score"] = 0;
		if (m_pushMsg)
		{
			user["recvMsg"] = "yes";
		}
		user.SignUpAsync().ContinueWith(t =>
		{
			if (t.IsFaulted)
			{
				showNote("Register failed");
				return;
			}
			loaded(user);
			PlayerPrefs.SetString("username", m_username);
			PlayerPrefs.Save();
			updateUI();
		});
	}

	// The account's saved values, its items and the map count, once logged in.
	void loaded(AVUser c_user)
	{
		m_user = c_user;
		m_logined = 1;
		m_coinsCount = c_user.Get<long>("coins");
		m_gemsCount = c_user.Get<int>("gems");
		m_scoreCount = c_user.Get<long>("score");
		if (c_user.ContainsKey("nickname"))
		{
			m_username = c_user.Get<string>("nickname");
		}
		// Items are cleared at once but refilled only when the query returns, so getItemCount
		// gives 0 in between; if two rows share an itemid, the one read later wins.
		m_items.Clear();
		new AVQuery<AVObject>("items").WhereEqualTo("userid", c_user.ObjectId).FindAsync().ContinueWith(t =>
		{
			if (!t.IsFaulted)
			{
				foreach (AVObject item in t.Result)
				{
					m_items[item.Get<string>("itemid")] = item;
				}
			}
			updateUI();
		});
		// The map count is stored as a string; if several rows match, the last one read is kept,
		// and a failed query leaves m_mapCount as it was.
		new AVQuery<AVObject>("AppInfo").WhereEqualTo("key", "mapCount").FindAsync().ContinueWith(t =>
		{
			if (!t.IsFaulted)
			{
				foreach (AVObject info in t.Result)
				{
					m_mapCount = long.Parse(info.Get<string>("value"));
				}
			}
		});
		// The UI is refreshed now with the account values and again when the items arrive.
		updateUI();
	}

	public void saveToServer()
	{
		// Before login there is no cloud row, so nothing is saved; once logged in, every item row
		// is saved on each call, changed or not.
		if (m_user == null) return;
		m_user["coins"] = m_coinsCount;
		m_user["gems"] = m_gemsCount;
		m_user["score"] = m_scoreCount;
		m_user.SaveAsync();
		foreach (AVObject item in m_items.Values)
		{
			item.SaveAsync();
		}
	}

	public void addItem(string c_lid, string c_sceneIndex, string c_kind, int c_count)
	{
		AVObject item;
		// A kind seen for the first time gets a new row with count 0, and then the delta is added:
		// addItem("x", ..., 3) twice gives 6. Changes stay local until saveToServer, and a
		// negative c_count lowers the count with no floor at zero.
		if (!m_items.TryGetValue(c_lid, out item))
		{
			item = new AVObject("items");
			item["userid"] = m_user != null ? m_user.ObjectId : m_curUserID;
			item["itemid"] = c_lid;
			item["scene"] = c_sceneIndex;
			item["name"] = c_kind;
			item["count"] = 0;
			m_items[c_lid] = item;
		}
		item["count"] = item.Get<int>("count") + c_count;
	}

	public int getItemCount(string c_lid)
	{
		AVObject item;
		return m_items.TryGetValue(c_lid, out item) ? item.Get<int>("count") : 0;
	}

	// Runs c_do on the cloud row of the account whose playername is c_userid.
	void withUser(string c_userid, Action<AVUser> c_do)
	{
		AVUser.Query.WhereEqualTo("playername", c_userid).FindAsync().ContinueWith(t =>
		{
			// Only the first matching account is used; if the query fails or finds nothing, c_do
			// never runs.
			if (t.IsFaulted) return;
			foreach (AVUser user in t.Result)
			{
				c_do(user);
				break;
			}
		});
	}

	public void getCoinsFrom(string c_userid, float c_rate)
	{
		withUser(c_userid, user =>
		{
			long coins = user.Get<long>("coins");
			// The cut is truncated: with 1000 coins and c_rate 0.15, the other account keeps 850
			// and this one gains 150, and then both rows are saved.
			long taken = (long)(coins * c_rate);
			user["coins"] = coins - taken;
			user.SaveAsync();
			m_coinsCount += taken;
			saveToServer();
			updateUI();
		});
	}

	public void updateUserValue(string c_userid, string c_key, long c_delta)
	{
		withUser(c_userid, user =>
		{
			// A key the row lacks counts as 0, so a delta of 5 on a new key stores 5.
			user[c_key] = (user.ContainsKey(c_key) ? user.Get<long>(c_key) : 0) + c_delta;
			user.SaveAsync();
		});
	}

	public void saveMapItems(string c_userid, string c_mapid, int c_x, int c_y, string c_type, string c_value)
	{
		// Each call creates a new row; nothing here updates an earlier one.
		AVObject item = mapItem(c_userid, c_mapid, c_type, c_value);
		item["x"] = c_x;
		item["y"] = c_y;
		item.SaveAsync();
	}

	public void saveMsg(string c_userid, string c_mapid, string c_type, string c_str)
	{
		mapItem(c_userid, c_mapid, c_type, c_str).SaveAsync();
	}

	// A "MapItems" row: something left for the map's owner, read back by its type.
	AVObject mapItem(string c_userid, string c_mapid, string c_type, string c_str)
	{
		AVObject item = new AVObject("MapItems");
		item["userid"] = c_userid;
		item["mapid"] = c_mapid;
		item["type"] = c_type;
		item["str"] = c_str;
		return item;
	}

	public long GetLongTime()
	{
		// Whole seconds since the Unix epoch, in UTC.
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public float getScreenWidthInGame()
	{
		// orthographicSize is half the visible height. The product is already a float before the
		// division, so the aspect ratio is not cut to an integer: size 5 on a 1920 by 1080 screen
		// gives 10 * 1920 / 1080, about 17.8 units.
		return Camera.main.orthographicSize * 2 * Screen.width / Screen.height;
	}

	// A local offset of c_obj in the world: scaled by its lossyScale and turned by its z angle
	// (the other way when it is mirrored), without its position.
	public Vector3 GetFixedPos(GameObject c_obj, Vector3 c_pos)
	{
		Vector3 scale = c_obj.transform.lossyScale;
		float x = c_pos.x * scale.x;
		float y = c_pos.y * scale.y;
		// Example: c_pos (1, 0) with scale (2, 1) and a z angle of 90 gives (2, 0), turned to
		// about (0, 2). With scale.x at -2 the angle is negated, so (-2, 0) is turned by -90
		// degrees, again to about (0, 2).
		float a = c_obj.transform.rotation.eulerAngles.z * (scale.x > 0 ? 1 : -1) * (float)Math.PI / 180;
		return new Vector3(x * Mathf.Cos(a) - y * Mathf.Sin(a), x * Mathf.Sin(a) + y * Mathf.Cos(a), c_pos.z);
	}

	public void loadRes()
	{
		// The first sound doubles as a loaded flag, so repeated calls add no further AudioSources.
		if (m_commonUnAtkSound) return;
		m_commonUnAtkSound = sound("sound/commonUnAtk");
		m_eatCoinsSound = sound("sound/eatCoins");
		m_rewardSound = sound("sound/reward");
		m_levelUpSound = sound("sound/levelUp");
		m_levelSuccessSound = sound("sound/levelSuccess");
	}

	AudioSource sound(string c_path)
	{
		// Each sound gets its own AudioSource on this object, so several can play at once, and
		// none starts by itself.
		AudioSource s = gameObject.AddComponent<AudioSource>();
		s.playOnAwake = false;
		s.clip = Resources.Load<AudioClip>(c_path);
		return s;
	}

	public void linkToUI()
	{
		// GameObject.Find sees only active objects in the loaded scene, so this must run again
		// after each scene load; a missing name leaves null, and updateUI then skips that text.
		m_noteLabel = GameObject.Find("UINoteLabel");
		m_coinsText = text("CoinsText");
		m_scoreText = text("ScoreText");
		m_gemsText = text("GemsText");
		m_userCoinsText = text("UserCoinsText");
	}

	Text text(string c_name)
	{
		GameObject obj = GameObject.Find(c_name);
		return obj ? obj.GetComponent<Text>() : null;
	}

	public void updateUI()
	{
		// On the title scene, that scene's own script is refreshed as well.
		GameObject title = GameObject.Find("TitleSceneScript");
		if (title)
		{
			title.GetComponent<TitleSceneMainScript>().updateUI();
		}
		// Shows the coins collected over all coins in the scene, for example "3/20".
		if (m_coinsText) m_coinsText.text = m_sceneCoinsCount + "/" + m_sceneAllCoinsCount;
		if (m_scoreText) m_scoreText.text = m_sceneScoreCount.ToString();
		if (m_gemsText) m_gemsText.text = m_gemsCount.ToString();
		if (m_userCoinsText) m_userCoinsText.text = m_coinsCount.ToString();
	}

	public void showNote(string c_str)
	{
		// Passes 100 as the time to UINoteLabelScript.showText.
		note(c_str, 100);
	}

	// A note of the text table, shown until it is removed.
	public void showNote(string c_table, string c_key)
	{
		// The table and key are joined with "/"; a pair missing from s_notes throws
		// KeyNotFoundException.
		note(s_notes[c_table + "/" + c_key], int.MaxValue);
	}

	public void removeNote(string c_table, string c_key)
	{
		// Hides the label only while it still shows this note, so a newer note stays in place.
		if (m_noteLabel && m_noteLabel.GetComponent<UINoteLabelScript>().m_text.GetComponent<Text>().text == s_notes[c_table + "/" + c_key])
		{
			m_noteLabel.SetActive(false);
		}
	}

	void note(string c_str, int c_time)
	{
		Debug.Log("note: " + c_str);
		// A note shown before linkToUI has run links the UI first; if the scene has no label, the
		// note is only logged.
		if (!m_noteLabel)
		{
			linkToUI();
		}
		if (m_noteLabel)
		{
			m_noteLabel.GetComponent<UINoteLabelScript>().showText(c_str, c_time);
		}
	}
}
