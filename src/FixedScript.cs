/*
 * Keeps m_obj at a fixed offset from this object on every physics step. The offset turns with this
 * object's z rotation and stretches with its world scale. Start or setFixedObj records the offset
 * and the reference scale. FixedUpdate splits the scaled offset into a length and an angle, adds
 * the rotation, and rebuilds the point. It can also copy the z angle and the horizontal facing
 * onto m_obj.
 */
using UnityEngine;

public class FixedScript : MonoBehaviour {

	public GameObject m_obj;
	public string identifier=string.Empty;
	private Vector3 m_posAddr;
	public bool m_log;

	public bool m_syncFace;
	public bool m_syncAngle;
	public bool m_scaleFilpped;
	private Vector3 m_startScale;
	// Use this for initialization
	void Start () {
		if (m_obj) {
			m_posAddr = m_obj.transform.position - gameObject.transform.position;
		}
		m_startScale = gameObject.transform.lossyScale;
	}

	public void setFixedObj(GameObject c_obj,Vector3 c_posAddr){
		m_obj = c_obj;
		m_posAddr = c_posAddr;

		m_startScale = gameObject.transform.lossyScale;
	}
	
	void FixedUpdate () {
		if (m_obj) {
			Vector3 newPos = m_posAddr;

			// Example: a start x scale of 1 and a current x scale of 2 double the x offset.
			newPos.x *= transform.lossyScale.x / m_startScale.x;
			newPos.y *= transform.lossyScale.y / m_startScale.y;

			float l = Vector2.Distance(new Vector2(newPos.x,newPos.y),new Vector2 (0f,0f));
			float a = getLineAngle (0, 0, newPos.x, newPos.y);

			// A negative x scale mirrors the object, so the rotation is applied in the opposite
			// direction.
			if (transform.lossyScale.x > 0) {
				a += transform.rotation.eulerAngles.z;
			} else {
				a -= transform.rotation.eulerAngles.z;
			}

			Vector2 p = getLinePosByAngle (l,a);

			// The z offset is neither rotated nor scaled.
			m_obj.transform.position = transform.position + new Vector3 (p.x,p.y,newPos.z);

			if (m_syncAngle) {
				if (transform.lossyScale.x > 0) {
					m_obj.transform.eulerAngles = new Vector3 (0, 0, transform.rotation.eulerAngles.z);
				} else {
					m_obj.transform.eulerAngles = new Vector3 (0, 0, transform.rotation.eulerAngles.z * -1);
				}
			}

			if (m_syncFace) {
				float filpped = 1;
				// m_scaleFilpped inverts the facing that m_obj takes on.
				if (m_scaleFilpped) {
					filpped = -1;
				}
				if (transform.lossyScale.x > 0) {
					Vector3 scale = m_obj.transform.localScale;
					scale.x = Mathf.Abs (scale.x) * filpped;
					m_obj.transform.localScale = scale;
				} else {
					Vector3 scale = m_obj.transform.localScale;
					scale.x = Mathf.Abs (scale.x) * -1 * filpped;
					m_obj.transform.localScale = scale;
				}
			}
		}
	}

	/// <summary>
	/// Returns degrees in 0–360, counterclockwise from +x. Example: (1,1) gives atan(1)/3.14*180 ≈
	/// 45.
	/// </summary>
	private float getLineAngle(float c_x1,float c_y1,float c_x2,float c_y2){
		float dx = c_x2 - c_x1;
		float dy = c_y2 - c_y1;

		if (dx == 0 && dy == 0) {
			return 0;
		}
		if ((dy == 0) && (dx > 0)) {
			return 0;
		}
		if ((dx == 0) && (dy > 0)) {
			return 90;
		}
		if ((dy == 0) && (dx < 0)) {
			return 180;
		}
		if ((dx == 0) && (dy < 0)) {
			return 270;
		}
		if ((dx > 0) && (dy > 0)) {
			return Mathf.Atan (dy / dx) / 3.14f * 180;
		}
		if ((dx < 0) && (dy > 0)) {
			return 180 - Mathf.Atan (dy / (dx * -1)) / 3.14f * 180;
		}
		if ((dx < 0) && (dy < 0)) {
			return 180 + Mathf.Atan ((dy * -1) / (dx * -1)) / 3.14f * 180;
		}
		if ((dx > 0) && (dy < 0)) {
			return 360 - Mathf.Atan ((dy * -1) / dx) / 3.14f * 180;
		}
		return 0;
	}

	private float getLineLen(float c_x1,float c_y1,float c_x2,float c_y2){
		float l_x = c_x2 - c_x1;
		float l_y = c_y2 - c_y1;
		if (l_x < 0) {
			l_x *= -1;
		}
		if (l_y < 0) {
			l_y *= -1;
		}
		return Mathf.Sqrt (l_x * l_x + l_y * l_y);
	}

	/// <summary>
	/// Uses the same 3.14-based constant as getLineAngle, so converting there and back keeps the
	/// length and angle consistent. Example: 90 becomes 1.57 radians.
	/// </summary>
	private Vector2 getLinePosByAngle(float c_len,float c_angle){
		Vector2 res = Vector2.zero;
		res.x = Mathf.Cos (c_angle/360*6.28f) * c_len;
		res.y = Mathf.Sin (c_angle/360*6.28f) * c_len;


		return res;
	}





}
