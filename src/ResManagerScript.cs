/*
 * Holds a fixed catalogue of placeable level items, each a string dictionary, and turns entries
 * into GameObjects on request. Each public method except makeObject(string, string) first calls
 * loadRes, which fills m_list once, so the order set there gives each entry its index. makeObject
 * reads an entry's fields and either builds a tiled-texture object ("tex") or clones a Resources
 * prefab ("pre", "preTex"), copies the catalogue values into its DrawableItemScript and returns it
 * inactive. The other methods search the list by lid, theme, id, mat or type and return indices,
 * lids or newly made objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResManagerScript : MonoBehaviour {

	/// <summary>
	/// Null until the first call to a method that runs loadRes. Positions in this list are the
	/// indices that makeObject(int), getIndexByLid and getIndexByTheme use, so inserting an entry
	/// in loadRes shifts every index after it.
	/// </summary>
	public List<Dictionary<string,string>> m_list;
	
	/// <summary>
	/// Set to 1 at the end of loadRes; any nonzero value stops the list from being rebuilt.
	/// </summary>
	private int loaded = 0;
	
	/// <summary>
	/// Arguments after the lid go theme, id, mat, type, layer, locale, restype, three parameters,
	/// file and an optional price. Extra keys (note, tiledX, tiledY) are added to the returned
	/// dictionary, which is the same instance already stored in m_list. Lookups by lid or by theme
	/// and id stop at the first match, so a later entry sharing an id is reached by index, lid or a
	/// differing mat.
	/// </summary>
	private void loadRes()		//load res. Add new res here.
	{
		// Without this guard each call would replace m_list with a freshly built list.
		if(loaded != 0)
			return ;
		m_list = new List<Dictionary<string, string>>();
		Dictionary<string,string> dict;
		// A "pre" entry: its three parameters are empty because makeObject parses them only for
		// "tex" entries.
		dict = addRes("lgp1","Blue","player",
			string.Empty,"player","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"player/Archer/Archer");
		
		// A "tex" entry: "4x4" and "16" go to loadFromTiledImage, and "8" becomes the object's x
		// and y scale in makeObject.
		dict = addRes("lgg1","Blue","g",
			"s","ground","0",
			"loc","tex",
			"4x4","16","8",
			"themes/themeA/TiledA5x5");
		dict.Add("note","Main floor, on which you can stand or place items");
		
		// Layer "-2" is parsed into m_layer; type "bground" puts the object on the "box" physics
		// layer with tag "bground".
		dict = addRes("lgg2","Blue","bg",		//bground
			"s","bground","-2",
			"loc","tex",
			"4x4","16","8",
			"themes/themeA/TiledOWA5x5");
		dict.Add("note","Platform in the background, which you can jump up onto, or pass below");
		
		dict = addRes("lgg3","Blue","b",
			"s","ground","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"themes/themeA/BoxS");
		dict.Add("note","Stone, which is immovable");
		
		// Id "o" is the one id for which makeObject does not set m_canUsePenSize.
		dict = addRes("lgg4","Blue","o",
			"w","owground","0",
			"loc","tex",
			"3x2","16","8",
			"BrigeTiled");
		dict.Add("note","Bridge, which you can jump up onto from below");
		
		// The trailing 5 is the price, stored as the string "5".
		dict = addRes("lgg5","Blue","mg",
			string.Empty,"box","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/movePlatform",5);
		dict.Add("note","Platform moving back and forth, for which you can set the direction of movement");
		
		// Parameter A "s" pairs with the tiledX/tiledY keys added below; makeObject uses them as
		// the icon tile when m_texType is "s", here tile (3, 1). With its empty id and mat "w",
		// this is the entry getIndexByTheme("Blue", "") returns, so later empty-id entries are
		// found only by lid or index.
		dict = addRes("lgg7","Blue",
			string.Empty,"w","ground","0",
			"loc","tex",
			"s","16","8",
			"TiledGroup");
		dict.Add("tiledX","3"); 
		dict.Add("tiledY","1");
		dict.Add("note","Wood, which is immovable, unbreakable");
		
		dict = addRes("lgg8","Blue",
			string.Empty,string.Empty,"ground","0",
			"loc","tex",
			"s","16","8",
			"TiledGroup",5);
		dict.Add("tiledX","5"); 
		dict.Add("tiledY","0");
		dict.Add("note","Map tile, which is immovable, unbreakable");
		
		dict = addRes("lgg9","Blue",
			string.Empty,string.Empty,"ground","0",
			"loc","tex",
			"s","16","8",
			"TiledGroup",5);
		dict.Add("tiledX","6"); 
		dict.Add("tiledY","0");
		dict.Add("note","Map tile, which is immovable, unbreakable");
		
		dict = addRes("lgg10","Blue","bigb",
			"s","ground","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/GroundA");
		dict.Add("note","Stone, which is immovable");
		
		// No note key, so makeObject's TryGetValue leaves m_note null for this entry.
		dict = addRes("lgg12","Blue","g_b",
			"s","ground","0",
			"loc","tex",
			"4x4","16","8",
			"themes/themeA/TiledB5x5");
		
		dict = addRes("lgr1","Blue","c",
			string.Empty,"reward","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/reward/coins");
		dict.Add("note","Gold coin, which can be placed in boxes, enemies, or torches on walls");

		dict = addRes("lgr2","Blue","rbox",
			string.Empty,"reward","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/RewardBoxA");
		dict.Add("note","Treasure chest, which means the end of scene, the player will win once obtaining the chest");
		
		dict = addRes("lgr3","Blue","cb",
			string.Empty,"reward","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/reward/coinsBag");
		
		dict = addRes("lgr4","Blue","gems",
			string.Empty,"reward","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/reward/gems");
		
		// Same theme and id as lgg3; getIndexByTheme reaches it only with mat "g", since without a
		// mat lgg3 comes first.
		dict = addRes("lgb1","Blue","b",
			"g","box","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"themes/themeA/BoxB");
		dict.Add("note","Map tile, which can be broken");

		dict = addRes("lgb2","Blue","ck",
			"w","box","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/boxA");
		dict.Add("note","Wooden bucket, in which you can hide gold coins");
		
		dict = addRes("lgb3","Blue","db",
			"w","box","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/boxB");
		dict.Add("note","Wooden box, in which you can hide gold coins");
		
		dict = addRes("lgb4","Blue","co",
			"g","box","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"themes/themeA/OWGroundA",10);
		dict.Add("note","Fragile platform, on which  you can only stand for only one moment");
		
		dict = addRes("lgb5","Blue","bdb",
			"s","box","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/boxC");
		dict.Add("note","Dynamic stone, which is movable, unbreakable");
		
		// Shares id "db" with lgb3; mat "s" tells them apart in getIndexByTheme, while
		// getLidByTheme always names lgb3.
		dict = addRes("lgb6","Blue","db",
			"s","box","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/boxD");
		dict.Add("note","Dynamic stone, which is movable, unbreakable");
		
		dict = addRes("lggr1","Blue","gr",
			string.Empty,"grass","1",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/someGrassA");
		dict.Add("note","Decorative vegetation, which has no other role");
		
		dict = addRes("lggr2","Blue","gr",
			string.Empty,"grass","1",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"image/ImageA",10);			
		dict.Add("note","Shrubs, behind which you hide gold coins or enemies");
		
		// A "tex" entry with type "grass" falls to makeObject's last branch: Default layer, m_type
		// and tag "image".
		dict = addRes("lggr3","Blue","gr",
			string.Empty,"grass","-2",
			"loc","tex",
			"s","16","8",
			"TiledGroup");
		dict.Add("tiledX","4"); 
		dict.Add("tiledY","0");
		dict.Add("note","Decorative vegetation, which has no other role");
		
		dict = addRes("lggr4","Blue","bgr",
			string.Empty,"image","1",
			"loc","tex",
			"s","16","8",
			"TiledGroup");
		dict.Add("tiledX","4");
		dict.Add("tiledY","1");
		dict.Add("note","Decorative vegetation, which has no other role");
		
		dict = addRes("lggr5","Blue","gr",
			string.Empty,"image","1",
			"loc","tex",
			"3x1","16","8",
			"image/Image3x1");
		dict.Add("note","Decorative vegetation, which has no other role");
		
		// The "4x4" layout makes tile (4, 1) the icon.
		dict = addRes("lgi1","Blue","w",
			string.Empty,"image","-3",
			"loc","tex",
			"4x4","16","8",
			"themes/themeA/TiledBgA5x5");
		
		dict = addRes("lgi2","Blue",
			string.Empty,string.Empty,"image","-3",
			"loc","tex",
			"s","16","8",
			"TiledGroup");
		dict.Add("tiledX","0"); 
		dict.Add("tiledY","0");
		dict.Add("note","Decorative pattern, which has no other role");
		
		dict = addRes("lgi3","Blue",
			string.Empty,string.Empty,"image","-3",
			"loc","tex",
			"s","16","8",
			"TiledGroup");
		dict.Add("tiledX","1"); 
		dict.Add("tiledY","0");
		dict.Add("note","Decorative pattern, which has no other role");
		
		dict = addRes("lgi4","Blue",
			string.Empty,string.Empty,"image","-1",
			"loc","tex",
			"s","16","8",
			"TiledGroup");
		dict.Add("tiledX","1"); 
		dict.Add("tiledY","1");
		dict.Add("note","Decorative pattern, which has no other role");
		
		dict = addRes("lgi5","Blue",
			string.Empty,string.Empty,"image","-3",
			"loc","tex",
			"s","16","8",
			"TiledGroup");
		dict.Add("tiledX","2"); 
		dict.Add("tiledY","0");
		dict.Add("note","Decorative pattern, which has no other role");
		
		dict = addRes("lgi6","Blue",
			string.Empty,string.Empty,"image","-2",
			"loc","tex",
			"s","16","8",
			"TiledGroup");
		dict.Add("tiledX","3"); 
		dict.Add("tiledY","0");
		dict.Add("note","Decorative pattern, which has no other role");
		
		dict = addRes("lgi7","Blue",
			string.Empty,string.Empty,"image","-2",
			"loc","tex",
			"1x3","16","8",
			"chains",5);
		dict.Add("note","Decorative pattern, which has no other role");
		
		// A "pre" entry with no note: the prefab's own note is kept, or stays blank if it has
		// none.
		dict = addRes("lgi8","Blue",
			"wab",string.Empty,"image","-2",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/WaterCPre");
		
		
		
		dict = addRes("lgi9","Blue",
			string.Empty,string.Empty,"image","-2",
			"loc","tex",
			"s","16","8",
			"themes/themeA/TiledBgA5x5",5);
		dict.Add("tiledX","1"); 
		dict.Add("tiledY","0");
		dict.Add("note","Decorative pattern, which has no other role");
		
		dict = addRes("lgi10","Blue",
			string.Empty,string.Empty,"image","-2",
			"loc","tex",
			"s","16","8",
			"TiledGroup");
		dict.Add("tiledX","8"); 
		dict.Add("tiledY","0");
		dict.Add("note","Decorative pattern, which has no other role");
		
		
		
		dict = addRes("lge1","Blue","e",
			string.Empty,"enemy","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"enemy/EnemyA");
		dict.Add("note","Enemy on the ground, in which you can hide gold coins");
		
		dict = addRes("lge2","Blue","fe",
			string.Empty,"enemy","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"enemy/Bee/Bee",10);
		dict.Add("note","Flying enemy, in which you can hide gold coins");
		
		dict = addRes("lge3","Blue","brs",
			string.Empty,"traverse","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"StoneA",5);
		dict.Add("note","Rolling stone, which will cause damage to enemies and boxes in addition to players");
		
		dict = addRes("lge4","Blue","rs",
			string.Empty,"traverse","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"RollStoneB",10);
		dict.Add("note","Rolling iron ball, which will cause damage to enemies and boxes in addition to players, and will change direction if get attacked");
		
		dict = addRes("lge5","Blue","t",
			string.Empty,"traverse","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/TraverseA");
		dict.Add("note","Obstacle, which will hurt players");
		
		dict = addRes("lge7","Blue","t",
			string.Empty,"traverse","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"item/TraverseC",5);
		dict.Add("note","Obstacle, the timing of which can be set with the timer button on the left side of screen");
		
		dict = addRes("lge8","Blue",
			string.Empty,string.Empty,"traverse","0",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"effect/FireB",5);
		dict.Add("note","Obstacle moving back and forth, which will hurt players");
		
		dict = addRes("lge9","Blue",
			string.Empty,string.Empty,"traverse","1",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"image/ImageB");
		dict.Add("note","Obstacle, which will hurt players");
		
		// "preTex" is handled like "pre", plus an icon fallback from the prefab's tile fields.
		dict = addRes("lge10","Blue",
			"wa","","traverse","1",
			"loc","preTex",
			string.Empty,string.Empty,string.Empty,
			"item/WaterB");
		dict.Add("note","Lava, which will hurt players and enemies, as well as wooden boxes");
		
		
		
		
		
		dict = addRes("lgl1","Blue","l",
			string.Empty,"light","1",
			"loc","pre",
			string.Empty,string.Empty,string.Empty,
			"effect/LightD");
		dict.Add("note","Torch, which you can not only use for decoration,  but also hide gold coins within");
		
		// Set only after every entry has been added.
		loaded = 1;
	}
	
	//get by lid;
	public GameObject makeObjectByLid(string c_lid)
	{
		// Linear scan where the first matching lid wins; a lid that is not found gives null, and
		// each call makes a new object.
		loadRes();
		for(int i=0;i<m_list.Count;i++)
		{
			Dictionary<string,string> dict = m_list[i];
			string lid = string.Empty;
			dict.TryGetValue("lid",out lid);
			if(lid == c_lid)
			{
				return makeObject(i);
			}
		}
		return null;
	}
	
	//get by its index
	public GameObject makeObject(int c_index)
	{
		// Out-of-range indices, including -1 from the getIndexBy methods, return null before
		// anything is built.
		loadRes();
		if(c_index <0 ||c_index>=m_list.Count)
		{
			return null;
		}
		Dictionary<string,string> dict = m_list[c_index];
		string lid = string.Empty;
		string theme = string.Empty;
		string id = string.Empty;
		string type = string.Empty;
		string layer = string.Empty;
		
		string resType = string.Empty;
		string parameterA = string.Empty;
		string parameterB = string.Empty;
		string parameterC = string.Empty;
		string file = string.Empty;
		string pricea = string.Empty;
		// An absent key leaves its local null; every entry from addRes has these keys, while note,
		// tiledX and tiledY are optional.
		dict.TryGetValue("lid",out lid);
		dict.TryGetValue("theme",out theme);
		dict.TryGetValue("id",out id);
		dict.TryGetValue("type",out type);
		dict.TryGetValue("layer",out layer);
		
		dict.TryGetValue("restype",out resType);
		dict.TryGetValue("parametera",out parameterA);
		dict.TryGetValue("parameterb",out parameterB);
		dict.TryGetValue("parameterc",out parameterC);
		dict.TryGetValue("file",out file);
		dict.TryGetValue("price",out pricea);
		
		// "tex" builds a new object under this manager from a tiled texture.
		if(resType == "tex")						//pic
		{
			GameObject obj = new GameObject();
			// parameterC is the scale and must parse as an int, e.g. "8" gives (8, 8, 1).
			obj.transform.localScale = new Vector3(int.Parse(parameterC),int.Parse(parameterC),1);
			obj.transform.parent =this.transform;
			DrawableItemScript script = obj.AddComponent<DrawableItemScript>();
			script.m_resTheme = theme;
			// type picks the physics layer and tag: owground, bground and box go on "box", ground
			// on "ground", and anything else becomes an "image" on Default.
			if(type == "owground")
			{
				obj.layer = LayerMask.NameToLayer("box");
				script.m_type = "owground";
				obj.tag = "owground";
				script.m_layer = int.Parse(layer);
			}
			else if(type =="bground")
			{
				obj.layer = LayerMask.NameToLayer("box");
				script.m_type = type;
				obj.tag = "bground";
				script.m_layer = int.Parse(layer);
			}
			else if(type =="box")
			{
				obj.layer = LayerMask.NameToLayer("box");
				script.m_type = type;
				obj.tag = "box";
				script.m_layer = int.Parse(layer);
			}
			else if(type =="ground")
			{
				obj.layer = LayerMask.NameToLayer("ground");
				script.m_type = type;
				obj.tag = "ground";
				script.m_layer = int.Parse(layer);
			}
			else
			{
				obj.layer = LayerMask.NameToLayer("Default");
				script.m_type = "image";
				obj.tag = "image";
				script.m_layer = int.Parse(layer);
			}
			
			script.m_resSceneIndex = id;
			// addRes stores prices with float.ToString, so for its entries this string is not
			// empty and m_price is set, e.g. to 0 when no price was passed.
			if(pricea.Length > 0)
				script.m_price = float.Parse(pricea);
			// parameterB must parse as an int.
			script.loadFromTiledImage(file,parameterA,int.Parse(parameterB));
			// m_texType after loading picks the icon tile, e.g. "4x4" uses (4, 1) and "3x2" uses
			// (1, 0); "s" waits until tiledX/tiledY are read below.
			if(script.m_texType == "1x1")
			{
				script.m_iconImage = script.getTiled(0,0);
			}
			if(script.m_texType == "4x4")
			{
				script.m_iconImage = script.getTiled(4,1);
			}
			if(script.m_texType == "3x2")
			{
				script.m_iconImage = script.getTiled(1,0);
			}
			if(script.m_texType == "1x3")
			{
				script.m_iconImage = script.getTiled(0,1);
			}
			if(script.m_texType == "3x1")
			{
				script.m_iconImage = script.getTiled(1,0);
			}
			// Returned inactive; the caller decides when to activate it.
			obj.SetActive(false);
			script.m_lid = lid;
			script.m_resType = resType;
			if(script.m_resSceneIndex != "o")
				script.m_canUsePenSize = 1;
			dict.TryGetValue("mat",out script.m_mat);
			string getV = string.Empty;
			dict.TryGetValue("tiledX",out getV);
			// The tiled keys are optional; when absent the script keeps its own m_tiledX and
			// m_tiledY.
			if(getV != null && getV.Length > 0)
			{
				script.m_tiledX = int.Parse(getV);
			}
			dict.TryGetValue("tiledY",out getV);
			if(getV != null && getV.Length > 0)
			{
				script.m_tiledY = int.Parse(getV);
			}
			if(script.m_texType == "s")
			{
				script.m_iconImage = script.getTiled(script.m_tiledX,script.m_tiledY);
			}
			dict.TryGetValue("note",out script.m_note);
			return obj;
		}
		else if(resType == "pre")
		{
			// The prefab at the Resources path is cloned; unlike "tex" objects, the clone is not
			// parented to this manager.
			GameObject preObj = (GameObject) Resources.Load(file);
			preObj = Instantiate(preObj);	    		    
			DrawableItemScript script = preObj.GetComponent<DrawableItemScript>();
			if(script == null)
			{
				script = preObj.AddComponent<DrawableItemScript>();
			}
			// Empty catalogue fields keep the prefab's own values, so only non-empty entries
			// override the prefab.
			if(type.Length > 0)
				script.m_type = type;
			if(theme.Length > 0)
				script.m_resTheme = theme;
			if(id.Length > 0)
				script.m_resSceneIndex = id;
			if(layer.Length > 0)
				script.m_layer = int.Parse(layer);
			if(pricea.Length > 0)
				script.m_price = float.Parse(pricea);
			script.m_lid = lid;
			preObj.SetActive(false);
			script.m_resType = resType;
			dict.TryGetValue("mat",out script.m_mat);
			// A note already set on the prefab wins; the catalogue note only fills a blank one.
			if(script.m_note == null || script.m_note.Length < 1)
			{				
				dict.TryGetValue("note",out script.m_note);
			}
			
			return preObj;
		}
		else if(resType == "preTex")
		{
			GameObject preObj = (GameObject) Resources.Load(file);
			preObj = Instantiate(preObj);	    		    
			DrawableItemScript script = preObj.GetComponent<DrawableItemScript>();
			if(script == null)
			{
				script = preObj.AddComponent<DrawableItemScript>();
			}
			if(type.Length > 0)
				script.m_type = type;
			if(theme.Length > 0)
				script.m_resTheme = theme;
			if(id.Length > 0)
				script.m_resSceneIndex = id;
			if(layer.Length > 0)
				script.m_layer = int.Parse(layer);
			if(pricea.Length > 0)
				script.m_price = float.Parse(pricea);
			script.m_lid = lid;
			preObj.SetActive(false);
			script.m_resType = resType;
			dict.TryGetValue("mat",out script.m_mat);
			if(script.m_note == null || script.m_note.Length < 1)
			{				
				dict.TryGetValue("note",out script.m_note);
			}
			
			// This branch reads no tiledX/tiledY keys, so the fallback icon uses the prefab's own
			// tile fields.
			if(script.m_iconImage == null && script.m_texType == "s")
			{
				script.m_iconImage = script.getTiled(script.m_tiledX,script.m_tiledY);
			}
			
			return preObj;
		}
		// Any restype other than tex, pre or preTex gives null.
		return null;
	}
	
	/// <summary>
	/// Returns null for every theme and id.
	/// </summary>
	public GameObject makeObject(string c_theme,string c_id)
	{
		//no need
		return null;
	}
	
	/// <summary>
	/// Distinct themes in first-seen order; with every entry "Blue", the result is that single
	/// theme. Entries whose theme equals lastTheme, which stays empty, are skipped, so an empty
	/// theme never appears.
	/// </summary>
	public List<string> getThemes()
	{
		loadRes();
		List<string> themeList = new List<string>();
		//get new themes;
		string lastTheme = string.Empty;
		for(int i=0;i<m_list.Count;i++)
		{
			Dictionary<string,string> dict = m_list[i];
			string theme = string.Empty;
			dict.TryGetValue("theme",out theme);
			if(theme == lastTheme)
				continue;
			int isFound = 0;
			foreach (string istr in themeList)
			{
				if(theme == istr)
				{
					isFound = 1;
					break;
				}
			}
			if(isFound == 1)
				continue;
			themeList.Add(theme);
		}
		return themeList;
	}
	
	
	/// <summary>
	/// Makes a new inactive object for each matching entry on every call; a null from makeObject is
	/// added as it is.
	/// </summary>
	public List<GameObject> getResInTheme(string c_theme)
	{
		loadRes();
		List<GameObject> objList = new List<GameObject>();
		for(int i=0;i<m_list.Count;i++)
		{
			Dictionary<string,string> dict = m_list[i];
			string theme = string.Empty;
			dict.TryGetValue("theme",out theme);
			if(theme == c_theme)
			{
				objList.Add(makeObject(i));
			}
		}
		return objList;
	}
	
	/// <summary>
	/// Compares the raw type field, e.g. "reward" yields four objects, for lgr1 to lgr4.
	/// </summary>
	public List<GameObject> getResByType(string c_type)
	{
		loadRes();
		List<GameObject> objList = new List<GameObject>();
		for(int i=0;i<m_list.Count;i++)
		{
			Dictionary<string,string> dict = m_list[i];
			string type = string.Empty;
			dict.TryGetValue("type",out type);
			if(type == c_type)
			{
				objList.Add(makeObject(i));
			}
		}
		return objList;
	}
	
	/// <summary>
	/// Returns lids only, in list order, without making any objects.
	/// </summary>
	public List<string> getResLidInTheme(string c_theme)
	{
		loadRes();
		List<string> objList = new List<string>();
		for(int i=0;i<m_list.Count;i++)
		{
			Dictionary<string,string> dict = m_list[i];
			string theme = string.Empty;
			dict.TryGetValue("theme",out theme);
			if(theme == c_theme)
			{
				string lid = string.Empty;
				dict.TryGetValue("lid",out lid);
				objList.Add(lid);
			}
		}
		return objList;
	}

	/// <summary>
	/// Returns -1 when no lid matches, which makeObject(int) turns into null.
	/// </summary>
	public int getIndexByLid(string c_lid)
	{
		loadRes();
		for(int i=0;i<m_list.Count;i++)
		{
			Dictionary<string,string> dict = m_list[i];
			string lid = string.Empty;
			dict.TryGetValue("lid",out lid);
			if(lid == c_lid)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// An empty c_mat ignores mat and returns the first theme and id match; a non-empty one must
	/// also equal the entry's mat. E.g. ("Blue", "b") gives lgg3's index, while ("Blue", "b", "g")
	/// gives lgb1's.
	/// </summary>
	public int getIndexByTheme(string c_theme,string c_id,string c_mat="")
	{
		loadRes();
		for(int i=0;i<m_list.Count;i++)
		{
			Dictionary<string,string> dict = m_list[i];
			string theme = string.Empty;
			dict.TryGetValue("theme",out theme);
			string id = string.Empty;
			dict.TryGetValue("id",out id);
			string mat = string.Empty;
			dict.TryGetValue("mat",out mat);
			if(c_mat.Length > 0)
			{
				if(theme == c_theme && id == c_id && mat == c_mat)
				{
					return i;
				}
			}
			else
			{
				if(theme == c_theme && id == c_id)
				{
					return i;
				}
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Ignores mat, so for a shared id it names the first entry, e.g. ("Blue", "t") gives "lge5".
	/// </summary>
	public string getLidByTheme(string c_theme,string c_id)
	{
		loadRes();
		for(int i=0;i<m_list.Count;i++)
		{
			Dictionary<string,string> dict = m_list[i];
			string theme = string.Empty;
			dict.TryGetValue("theme",out theme);
			string id = string.Empty;
			dict.TryGetValue("id",out id);
			if(theme == c_theme && id == c_id)
			{
				string lid = null;
				dict.TryGetValue("lid",out lid);
				return lid;
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// Fills the catalogue but returns null for any lid.
	/// </summary>
	public Sprite getIconByLid(string c_lid)
	{
		loadRes();
		
		
		return null;
	}
	
	
	
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	
	/// <summary>
	/// Stores each argument under a fixed lowercase key, with the price as its ToString text ("0"
	/// by default), appends the dictionary to m_list and returns it so the caller can add more
	/// keys. m_list must already exist, which loadRes ensures before its first call.
	/// </summary>
	private Dictionary<string,string> addRes(string c_lid,string c_theme,string c_id,string c_mat,string c_type,string c_layer,string c_locale,string c_resType,string c_parameterA,string c_parameterB,string c_parameterC,string c_file,float c_price = 0)
	{
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add("lid",c_lid);
		dict.Add("theme",c_theme);
		dict.Add("id",c_id);
		dict.Add("mat",c_mat);
		dict.Add("type",c_type);
		dict.Add("layer",c_layer);
		dict.Add("locale",c_locale);
		
		dict.Add("restype",c_resType);
		dict.Add("parametera",c_parameterA);
		dict.Add("parameterb",c_parameterB);
		dict.Add("parameterc",c_parameterC);
		dict.Add("file",c_file);
		dict.Add("price",c_price.ToString());
		addRes(dict);
		return dict;
	}
	
	//add a dict
	private void addRes(Dictionary<string,string> c_dict)
	{
		m_list.Add(c_dict);
	}
}
