/*
 * Vehicle item that stays idle until a camera first sees it; after that, each FixedUpdate either
 * brakes or drives. While stillT is positive, whole steps are skipped, including the base
 * hit-flash countdown. Braking pushes against horizontal velocity until it is within 0.01, then
 * onBraked clears m_brake.
 */
using UnityEngine;

public class MachineScript : ItemCommonScript {
	public int m_mode = 1;
	public float m_targetSpeed = 6;
	public float m_motorForce = 140;
	public float m_brakeRate = 0.5f;
	public int m_active;

	public GameObject m_additionalWeaponA;

	public int m_turnT;
	public int m_brake;
	public float m_motorSpeed;

	public int m_fireT;
	
	/**
		车辆停下来后不再计算的数值, 这样可以形成静止停驻
	*/
	public int stillT;

	// Use this for initialization
	void Start () {
		
	}

	public override void FixedUpdate() {
		if (m_active == 0) {
			return;
		}
		if (stillT > 0) {
			stillT--;
			return;
		}
		base.FixedUpdate ();


		if (m_rigidBody == null) {
			m_rigidBody = GetComponent<Rigidbody2D> ();
		}

		if (m_brake == 1) {
			if (m_rigidBody.velocity.x > 0.01f) {
				// Braking force is proportional to speed: velocity 4 with rate 0.5 pushes with −2.
				m_rigidBody.AddForce (new Vector2 (m_rigidBody.velocity.x * m_brakeRate * -1, 0));
				onBraking ();
			} else if (m_rigidBody.velocity.x < -0.01f) {
				m_rigidBody.AddForce (new Vector2 (m_rigidBody.velocity.x * m_brakeRate * -1, 0));
				onBraking ();
			} else {
				onBraked ();
			}
			return;
		}

		if (m_mode == 1) {
			if (faceT > 0) {
				// Mode 1 pushes with m_motorForce toward faceT only while below m_targetSpeed, so
				// speed levels off near that value.
				if (m_rigidBody.velocity.x < m_targetSpeed) {
					m_rigidBody.AddForce (new Vector2 (m_motorForce, 0));
				}
				m_motorSpeed = m_motorForce;
			}
			if (faceT < 0) {
				if (m_rigidBody.velocity.x > m_targetSpeed *-1) {
					m_rigidBody.AddForce (new Vector2 (m_motorForce * - 1, 0));
				}
				m_motorSpeed = m_motorForce;
			}
		}
	}

	public virtual void onBraking() {
	}

	public virtual void onBraked() {
		m_brake = 0;
	}

	void OnBecameVisible() {
		m_active = 1;
	}

	void OnBecameInvisible() {
		
	}
}
