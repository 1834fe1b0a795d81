/*
 * Moves an enemy ship horizontally after its target with physics forces while holding it at the
 * height it started at. When it is ahead of the target by roughly its preferred distance, it fires
 * an attack animation with a cooldown. Bullets that are not fixed show hit effects, but only
 * bullets on the playerSlug layer damage it. When destroyed, it leaves the enemy manager, spins,
 * and disappears after one second.
 */
using UnityEngine;

public class EnemyShipScript : ItemCommonScript
{

    //UI
    public GameObject m_enemy;
    public float m_distance = 8;
    public float speedNeedX; //左右速度需要多大
    public float speedNeedY; //上下速度速度需要多大
    private Vector3 m_lastPos;//上次位置
    private Vector3 m_lastTargetPos;//上次位置
    private int m_lockSpeedT;
    private Vector2 m_lockSpeed;
    private Vector3 m_startPos;
    private int m_attackT;//攻击冷却时间

    public Rigidbody2D m_body;

    private float m_d;

    private bool getit;
    private int m_time;
    // Use this for initialization
    void Start()
    {
        m_speed = 0;
        getit = false;
        // m_d is set to a random horizontal offset within half a screen width on either side of
        // zero.
        m_d = Random.Range(1, 100) / 100f * GDataClassScript.Instance.getScreenWidthInGame() - GDataClassScript.Instance.getScreenWidthInGame() / 2;
        m_time = 0;
        speedNeedX = 0;
        speedNeedY = 0;
        m_lastPos = transform.position;
        // The integer overload gives a preferred gap of 6 to 9 units.
        m_distance = Random.Range(6, 10);
        m_startPos = new Vector3(0f, 0f, 0f);
    }

    void FixedUpdate()
    {
        base.FixedUpdate();
        m_time++;
        // The start position is taken on the first physics step, and its y is used to pin the
        // ship's height from then on.
        if (m_startPos.x == 0 && m_startPos.y == 0)
        {
            m_startPos = transform.position;
        }
        if (m_hp <= 0)
            return;

        if (m_attackT > 0)
            m_attackT--;

        if (m_body == null)
        {
            m_body = GetComponentInChildren<Rigidbody2D>();
        }

        // While m_lockSpeedT is positive, the body's velocity is held at m_lockSpeed and all
        // steering is skipped.
        if (m_lockSpeedT > 0)
        {
            m_lockSpeedT--;
            m_body.velocity = m_lockSpeed;
            return;
        }
        //移动
        Vector3 speed = transform.position - m_lastPos;
        if (m_target == null)
        {
            return;
        }
        Vector3 targetSpeed = m_target.transform.position - m_lastTargetPos;

        transform.position = new Vector3(transform.position.x, m_startPos.y, transform.position.z);
        // When the ship is behind the target, it is pushed right by 30 while its x velocity stays
        // below 30.
        if (transform.position.x < m_target.transform.position.x)
        {
            if (m_body.velocity.x < 30)
            {

                m_body.AddForce(new Vector2(30, 0));

            }
        }
        else
        {
            float d = transform.position.x - m_target.transform.position.x;
            // d is the gap ahead of the target. For example, d 10 with m_distance 8 gives |2| < 3,
            // so the ship attacks, then waits 200 steps before attacking again.
            if (Mathf.Abs(d - m_distance) < 3)
            {
                Debug.Log("=========");
                if (m_attackT <= 0)
                {
                    GetComponentInChildren<Animator>().SetTrigger("attack");
                    m_attackT = 200;
                }

            }
            else if (d < m_distance)
            {
                // The ship speeds up only if it is not already moving right faster per step than
                // the target moved last step.
                if (speed.x <= targetSpeed.x)
                    m_body.AddForce(new Vector2(30, 0));
            }
            else if (d > m_distance)
            {
                if (m_body.velocity.x > -6)
                    m_body.AddForce(new Vector2(-50, 0));
            }

        }
        // Both positions are saved last, so next step's speed and targetSpeed are per-step
        // displacements.
        m_lastTargetPos = m_target.transform.position;
        m_lastPos = transform.position;
    }



    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "slug")//
        {
            SlugCommonScript slug = other.GetComponent<SlugCommonScript>();
            //bj的子弹没有用
            if (slug && slug.m_fixed) //绘制出来的对船的影响
                return;

            // The hit effect angle is the bullet's m_moveAngle minus 180, or 0 without a bullet
            // script.
            showUnatkEffect(other.transform.position, slug ? slug.m_moveAngle - 180 : 0);
            showDustMinWhenUnatk(other.transform.position);
            if (m_unatkSound)
            {
                m_unatkSound.Play();
            }
            if (other.gameObject.layer == LayerMask.NameToLayer("playerSlug")) //不是绘制的东西（甲塔子弹）会导致动画
            {
                //被攻击时变白
                if (m_defMat && m_whiteMat)
                {
                    SpriteRenderer mySpriteRenderer = GetComponent<SpriteRenderer>();
                    mySpriteRenderer.material = m_whiteMat;
                    setToWhite = 6;
                }

                SlugCommonScript sc = other.gameObject.GetComponent<SlugCommonScript>();
                if (sc != null)
                {
                    onUnattack(other.gameObject, sc.m_atk);
                }
                else
                {
                    onUnattack(other.gameObject, 1f);
                }
            }
        }
    }



    /// <summary>
    /// Adds an AutoRotateScript with angle (0, 0, 10) and destroys the ship one second later.
    /// Returns 1.
    /// </summary>
    public override int onDestroyThis()
    {
        EnemyManagerCScript em = GetComponent<EnemyManagerCScript>();
        if (em)
        {
            em.removeFromManager();
        }
        gameObject.AddComponent<AutoRotateScript>().m_angle = new Vector3(0, 0, 10f);
        Destroy(gameObject, 1f);
        return 1;
    }

    void OnBecameInvisible()
    {
        // The 500-step threshold keeps a ship that starts off-screen from being destroyed right
        // after spawning.
        if (m_time > 500)
            Destroy(gameObject);
    }
}
