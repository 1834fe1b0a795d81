/*
 * Zone state lives in two parallel 100-slot arrays: enemies tagged "enemy" are added on trigger
 * entry and removed on trigger exit or through the helper component each one gets. m_action stays
 * 0 until the player enters, so the zone can clear only after that. On player entry the camera may
 * be locked to this zone, and entry groups in mode 1 start at once. Each time the count drops to
 * zero, the next unstarted or unfinished entry group is handled. With none left, the zone releases
 * the camera, may slow time and load a scene, then destroys its entry components and its own
 * GameObject.
 */
using UnityEngine;

/// <summary>
/// Tracks enemies inside its BoxCollider2D zone; when the last one leaves or dies after the player
/// entered, or the player enters it empty, it runs entry actions or clears the zone.
/// </summary>
public class EnemyManagerScript : MonoBehaviour {

	/// <summary>
	/// An occupied slot has tag 1. The count reads only the tags, so a slot whose object was
	/// destroyed still counts until removeEnemy clears it.
	/// </summary>
	private GameObject[] m_array;
	private int[] m_arrayTag;
	public string m_toLoadSceneWhenClear=string.Empty;
	public bool m_removeEnemyWhenTrigger = true;
	public bool m_timeScaleWhenClear=true;
	/// <summary>
	/// Set to 1 when the player enters the zone and never reset.
	/// </summary>
	private int m_action;

	public ObjEnterScript m_enterA;
	public ObjEnterScript m_enterB;
	public ObjEnterScript m_enterC; 
	public ObjEnterScript m_enterD; 

	public Vector2 m_startPos;
	public Vector2 m_endPos;

	public GameObject m_target; 
	public bool m_lockScreen=true;
	// Use this for initialization
	void Start () {

		// Allocated here, so triggers arriving before Start would find null arrays.
		m_array = new GameObject[100];
		m_arrayTag = new int[100];
		m_action = 0;
		for (int i = 0; i < 100; i++) {
			m_array [i] = null;
			m_arrayTag [i] = 0;
		}

		// Requires a BoxCollider2D; the cached corners are world-space bounds.
		BoxCollider2D bc2d = GetComponent<BoxCollider2D> ();
		m_startPos.x = bc2d.bounds.min.x;
		m_startPos.y = bc2d.bounds.min.y;
		m_endPos.x = bc2d.bounds.max.x;
		m_endPos.y = bc2d.bounds.max.y;
	}

	/// <summary>
	/// Recomputes the bounds on every editor draw so the translucent box follows the collider as it
	/// is moved or resized.
	/// </summary>
	void OnDrawGizmos(){
		BoxCollider2D bc2d = GetComponent<BoxCollider2D> ();
		m_startPos.x = bc2d.bounds.min.x;
		m_startPos.y = bc2d.bounds.min.y;
		m_endPos.x = bc2d.bounds.max.x;
		m_endPos.y = bc2d.bounds.max.y;

		float w = m_endPos.x - m_startPos.x;
		float h = m_endPos.y - m_startPos.y;
		Gizmos.color = new Color (0.5f, 0.5f, 1f, 0.5f);
		Gizmos.DrawCube (new Vector3(m_startPos.x + w/2, m_startPos.y + h/2, 0), new Vector3(w, h, 0));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void addEnemy(GameObject c_obj){
		// A null argument matches the first empty slot, so addEnemy(null) returns here and adds
		// nothing.
		for (int i = 0; i < 100; i++) {
			if (m_array [i] == c_obj) {
				return;
			}
		}

		// With all 100 slots taken, the object is silently not tracked.
		for (int i = 0; i < 100; i++) {
			if (m_arrayTag [i] == 0) {
				m_array [i] = c_obj;
				m_arrayTag [i] = 1;
				// The helper points back to this manager, so destroying the enemy removes it here.
				EnemyManagerCScript enemyManagerCScript = c_obj.gameObject.AddComponent<EnemyManagerCScript> ();
				if (enemyManagerCScript) {
					enemyManagerCScript.m_enemyManager = this;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Removing the last enemy triggers clearing, as does null when the player enters the zone
	/// empty; an unknown object changes nothing.
	/// </summary>
	public void removeEnemy(GameObject c_obj){
		// With null, the first slot holding null or a destroyed object matches. That is how the
		// player-entry call reaches the clearing logic when slots are free.
		for (int i = 0; i < 100; i++) {
			if (m_array [i] == c_obj) {
				m_array [i] = null;
				m_arrayTag [i] = 0;
				// Clearing the back-reference before the deferred Destroy keeps the helper's
				// OnDestroy from calling removeEnemy a second time.
				EnemyManagerCScript enemyManagerCScript = c_obj ? c_obj.gameObject.GetComponent<EnemyManagerCScript> () : null;
				if (enemyManagerCScript) {
					enemyManagerCScript.m_enemyManager = null;
					Destroy (enemyManagerCScript);
				}

				// Clearing needs three things: zero enemies, a prior player entry and a main
				// camera. Without them, an emptied zone just waits.
				if (getEnemyCount () <= 0) {
					if (m_action == 1) {
						if (Camera.main) {
							// pending becomes 1 when some entry group is still starting or entering; A
							// to D are checked in order and only the first pending one is started
							// this time.
							int pending = 0;
							// Example: A has started and isAllEnter returns nonzero, while B has
							// m_action 0. B is started, pending becomes 1, and C and D wait for
							// the next time the zone empties.
							if ((pending == 0) && (m_enterA != null)) {
								if (m_enterA.m_action == 0) {
									m_enterA.actionThis (this);
									pending = 1;
								} else if (m_enterA.isAllEnter () == 0) {
									pending = 1;
								}
							}

							if ((pending == 0) && (m_enterB != null)){
								if (m_enterB.m_action == 0) {
									m_enterB.actionThis (this);
									pending = 1;
								} else if (m_enterB.isAllEnter () == 0) {
									pending = 1;
								}
							}

							Debug.Log ("woiruwoeur :" + pending);
							if ((pending == 0) && (m_enterC != null)){
								if (m_enterC.m_action == 0) {
									m_enterC.actionThis (this);
									pending = 1;
								} else if (m_enterC.isAllEnter () == 0) {
									pending = 1;
								}
							}

							if ((pending == 0) && (m_enterD != null)){
								if (m_enterD.m_action == 0) {
									m_enterD.actionThis (this);
									pending = 1;
								} else if (m_enterD.isAllEnter () == 0) {
									pending = 1;
								}
							}



							// Every assigned group has started and entered, so the zone is done.
							if (pending==0) {
								Camera.main.GetComponent<CameraConMainScript> ().m_enemyCommon = null;
								if (m_timeScaleWhenClear) {
									Camera.main.GetComponent<CameraConMainScript> ().setTimeScale (0.1f, 100);
								}
								if (m_toLoadSceneWhenClear.Length > 0) {
									// The player is renamed and kept across the scene load.
									GameObject playerObj =GameObject.Find ("Player");
									if (playerObj) {
										playerObj.name = "FixedPlayer";
										DontDestroyOnLoad (playerObj);
									}

									string toLoadScene=m_toLoadSceneWhenClear;
									// L1 through L14 each map to the next number, so L3 loads L4.
									// Any other scene, including L15, passes the literal
									// "AUTOLOADNEXT" on as the scene name.
									if (m_toLoadSceneWhenClear == "AUTOLOADNEXT") {
										if (Application.loadedLevelName == "L1") {
											toLoadScene = "L2";
										}else if (Application.loadedLevelName == "L2") {
											toLoadScene = "L3";
										} else if (Application.loadedLevelName == "L3") {
											toLoadScene = "L4";
										} else if (Application.loadedLevelName == "L4") {
											toLoadScene = "L5";
										} else if (Application.loadedLevelName == "L5") {
											toLoadScene = "L6";
										} else if (Application.loadedLevelName == "L6") {
											toLoadScene = "L7";
										} else if (Application.loadedLevelName == "L7") {
											toLoadScene = "L8";
										} else if (Application.loadedLevelName == "L8") {
											toLoadScene = "L9";
										} else if (Application.loadedLevelName == "L9") {
											toLoadScene = "L10";
										} else if (Application.loadedLevelName == "L10") {
											toLoadScene = "L11";
										} else if (Application.loadedLevelName == "L11") {
											toLoadScene = "L12";
										} else if (Application.loadedLevelName == "L12") {
											toLoadScene = "L13";
										} else if (Application.loadedLevelName == "L13") {
											toLoadScene = "L14";
										} else if (Application.loadedLevelName == "L14") {
											toLoadScene = "L15";
										}
									}

									Camera.main.GetComponent<CameraConMainScript> ().onButtonGameSuccess (toLoadScene);
								}

								if (m_enterA != null) {
									Destroy (m_enterA);
								}
								if (m_enterB != null) {
									Destroy (m_enterB);
								}
								if (m_enterC != null) {
									Destroy (m_enterC);
								}
								if (m_enterD != null) {
									Destroy (m_enterD);
								}

								// The zone object goes last, which ends all further tracking.
								Destroy (gameObject);
							} else {
								Debug.Log ("don't all enter");
							}
						}
					}
				}

				// Only the first matching slot is handled.
				break;
			}
		}
	}

	public int getEnemyCount(){
		int t = 0;
		for (int i = 0; i < 100; i++) {
			if (m_arrayTag [i] == 1) {
				t += 1;
			}
		}
		return t;
	}

	/// <summary>
	/// When the player arrives, m_action is set before the groups start, so any clearing they
	/// trigger already sees the player as present.
	/// </summary>
	public void OnTriggerEnter2D(Collider2D other){
		if (other.tag == "Player") {
			m_target = other.gameObject;

			if (m_lockScreen) {
				                    Camera.main.GetComponent<CameraConMainScript> ().m_enemyCommon = this;
			}
			m_action = 1;

			if (m_enterA!=null) {
				if (m_enterA.m_actionMode == 1) {
					m_enterA.actionThis (this);
				}
			}

			if (m_enterB!=null) {
				if (m_enterB.m_actionMode == 1) {
					m_enterB.actionThis (this);
				}
			}

			if (m_enterC!=null) {
				if (m_enterC.m_actionMode == 1) {
					m_enterC.actionThis (this);
				}
			}

			if (m_enterD!=null) {
				if (m_enterD.m_actionMode == 1) {
					m_enterD.actionThis (this);
				}
			}

			// Entered empty, the zone starts its next group or clears at once.
			if (getEnemyCount () <= 0) {
				removeEnemy (null);
			}
		}

		// Enemies register whether or not the player has arrived.
		if (other.tag == "enemy") {
			addEnemy (other.gameObject);
		}
	}
	public void OnTriggerExit2D(Collider2D other){
		// When false, enemies stay counted after leaving and drop out only when they are
		// destroyed.
		if (m_removeEnemyWhenTrigger) {
			if (other.tag == "enemy") {
				removeEnemy (other.gameObject);
			}
		}
	}
}
