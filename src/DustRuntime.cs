/*
 * Holds ten inspector-assigned GameObject references: four corner, three sized and three explosion
 * dust objects. It runs no logic of its own.
 */
using UnityEngine;

public class DustRuntime : MonoBehaviour {

	public GameObject m_dustTL;
	public GameObject m_dustTR;
	public GameObject m_dustBL;
	public GameObject m_dustBR;

	public GameObject m_dustBig;
	public GameObject m_dustMid;
	public GameObject m_dustSmall;

	public GameObject m_explosionDust1;
	public GameObject m_explosionDust2;
	public GameObject m_explosionDust3;

	void OnDestroy(){
	}
}
