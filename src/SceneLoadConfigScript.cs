using UnityEngine;

/// <summary>
/// Holds scene-load settings only; by default the map file is map.xml and the theme is Blue.
/// </summary>
public class SceneLoadConfigScript : MonoBehaviour
{

	public string	m_command = string.Empty;
	public string	m_theme = "Blue";

	public string	m_mapFolder = string.Empty;
	public string	m_mapName = "map.xml";

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
