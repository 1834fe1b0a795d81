using UnityEngine;

/// <summary>
/// Added at runtime by EnemyManagerScript.addEnemy so a destroyed enemy still unregisters itself.
/// </summary>
public class EnemyManagerCScript : MonoBehaviour {

	public EnemyManagerScript m_enemyManager;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void removeFromManager(){
		if (m_enemyManager) {
			m_enemyManager.removeEnemy (gameObject);
		}
			
	}

	/// <summary>
	/// Without this, a destroyed enemy would stay counted and the zone would never clear.
	/// </summary>
	void OnDestroy(){
		removeFromManager ();
	}
}
