/*
 * Runs one ground enemy that does nothing until it is started. Once running, each physics step
 * walks it in its facing direction, and it turns around at walls, at ledges, or when its target is
 * behind it. FixedUpdate checks its frame counters in a fixed order: stillT, then killedT with
 * death, then unattackT, the ship check, standT and attackT. The first active one uses up the
 * step, so a hit-freeze outranks a stagger, and a stagger outranks a pause. Bullet collisions and
 * triggers pass damage to onUnattack. onUnattack either staggers the enemy or sets up its corpse,
 * rewards and dust, and FixedUpdate removes the body when killedT runs out. startRun sets the
 * facing and starts the enemy unless an activation trigger is present; with one, running waits
 * until the player touches it.
 */
using UnityEngine;

public class EnemyCommonScript : ItemCommonScript
{
    public GameObject m_slug;

    public AudioSource gunSound;
    public AudioSource m_waitSound;
    public AudioSource m_flySound;
    public GameObject gunfire;//剑的特效
    public GameObject m_hpBar;
    public GameObject m_rainDust;//雨尘

    /// <summary>
    /// Sets how far ahead the probes in FixedUpdate reach. The wall probe spans m_width/2*1.3 from
    /// the center, which is 1.04 units at the default 1.6, and the ledge probe starts at m_width/2.
    /// </summary>
    public float m_width = 1.6f;//地面宽度的一半
    /// <summary>
    /// Depth of the downward ledge probe. The enemy treats any floor found within this drop as
    /// walkable, and setModeTo("quick") raises it to 3.
    /// </summary>
    private float m_walkHight = 1.5f;//超出边界的危险距离

    private float lenRate = 1;//=范围/原地面范围
    private float speedRate = 1;//=移动速度/原移动速度
    
    //被攻击后不动
    public int stillWhenUnact = 10;
    /// <summary>
    /// Frames left to pause before turning. The flip happens when the countdown reaches 1, so a
    /// value of 30 turns the enemy after 29 steps and it then waits one more.
    /// </summary>
    private int standT = 0;
    /// <summary>
    /// While positive, this blocks movement, and the "attack" animator flag is cleared when it
    /// reaches 1.
    /// </summary>
    private int attackT = 0;
    /// <summary>
    /// Stagger length in physics steps. onUnattack sets it to 2 after a hit that does not kill.
    /// </summary>
    private int unattackT = 0;
    /// <summary>
    /// Steps a dead enemy lingers before FixedUpdate destroys it. Zero or less means it is
    /// destroyed on the next step.
    /// </summary>
    private int killedT = 0;
    /// <summary>
    /// A positive value freezes everything, including base.FixedUpdate, with the animator speed at
    /// 0. After thawing it is left at -1, which acts like 0.
    /// </summary>
    private int stillT;//原地等待的时间
    /// <summary>
    /// Pause length used when a wall or ledge stops the walk.
    /// </summary>
    public int standTime = 30;
    //是否在船上
    public EnemyShipScript m_onShip;//如果在船上就不用管标志了
    public int m_moveType = 1; //0.不动 1.走动 4.无视类型一直动
    /// <summary>
    /// While 0, FixedUpdate, collisions and onUnattack all do nothing. startRun or the activation
    /// trigger sets it to 1, and endRun sets it back to 0.
    /// </summary>
    int m_runing = 0;   //0 不运行也不显示
    /// <summary>
    /// If set, startRun does not start the enemy. Running then begins only from OnTriggerEnter2D
    /// when the player enters.
    /// </summary>
    public BoxCollider2D m_activeTrigger;   //激活触发器

    //---攻击类型
    public int m_attType = 0;       //0 随时攻击 1 靠近才攻击
    public BoxCollider2D m_attTrigger;

    //---死亡类型
    public int m_destoryType = 0;   //0 消失 1 尸体 2 倒地尸体 3 倒地尸体(会下落) 4 倒地尸体(下落但没有碰撞体) 

    /// <summary>
    /// Made solid (not a trigger) for death types 2, 3 and 4 so the corpse can rest on the ground.
    /// </summary>
    public BoxCollider2D m_box2d;

    /// <summary>
    /// Filled by updateItemInfo or startRun. The activation trigger reads its m_sceneMode.
    /// </summary>
    private DrawableItemScript m_itemInfo;

    void Start()
    {
        if (m_activeTrigger)
        {
            // The "dust" tag lasts until activation, when OnTriggerEnter2D changes it to "enemy".
            gameObject.tag = "dust";
        }
    }

    /// <summary>
    /// Each early return below ends the step. Moving one counter check past another changes which
    /// state wins, for example whether a frozen enemy can still die or walk.
    /// </summary>
    void FixedUpdate()
    {
        if (m_runing == 0)
        {
            return;
        }

        //原地待命
        if (stillT > 0)
        {
            // This counts down before base.FixedUpdate is called, so a freeze also pauses whatever
            // the base class does each step.
            stillT--;
            if (stillT == 0)
            {
                if (m_ani)
                {
                    m_ani.speed = 1;
                }
                // -1 marks the freeze as over. Any value not above 0 lets later steps continue
                // past this check.
                stillT = -1;
            }
            return;
        }


        base.FixedUpdate();

        if (killedT > 0)
        {
            killedT--;
        }
        if (m_hp <= 0)
        {
            // killedT comes from m_destoryType in onUnattack. Type 0 leaves 0, so the enemy is
            // destroyed on the next step; types 2 to 4 leave 100 steps; type 1 leaves 10000 steps.
            if (killedT <= 0)
            {
                if (m_destroyEffect)
                {
                    // Six copies of the effect are scattered inside the sprite bounds.
                    // Random.Range(1, 100) gives a whole number from 1 to 99, so each offset lies
                    // between -0.49 and +0.49 of the size. For a 2-unit-wide sprite, a roll of 25
                    // gives x - 1 + 0.5, which is x - 0.5.
                    for (int i = 0; i < 6; i++)
                    {
                        Vector2 v;
                        v.x = this.transform.position.x - m_sRender.bounds.size.x / 2 + m_sRender.bounds.size.x * Random.Range(1, 100) / 100;
                        v.y = this.transform.position.y - m_sRender.bounds.size.y / 2 + m_sRender.bounds.size.y * Random.Range(1, 100) / 100;
                        GameObject another = Instantiate(m_destroyEffect, new Vector3(v.x, v.y, -1.0F), transform.rotation);
                    }
                }

                Destroy(gameObject);
            }
            // A dead enemy does nothing else while its corpse timer runs.
            return;
        }

        if (m_ani == null)
        {
            m_ani = gameObject.GetComponent<Animator>();
        }

        //被攻击
        if (unattackT > 0)
        {
            unattackT--;
            // The flag is cleared at 1 rather than 0. With unattackT = 2, the step after the hit
            // clears "unattack" and the following step ends the stagger, so movement is blocked
            // for two steps.
            if (unattackT == 1)
            {
                m_ani.SetBool("unattack", false);
            }
            return;
        }

        //站在船上不需要计算运动
        if (m_onShip)
        {
            // An enemy standing on a ship skips all walking and turning logic below.
            return;
        }

        //等待
        if (standT > 0)
        {
            standT--;
            // When the pause is almost over, the wait sound plays and the enemy reverses faceT and
            // mirrors its sprite before the last waiting step.
            if (standT == 1)
            {
                if (m_waitSound)
                {
                    m_waitSound.Play();
                }
                faceT = faceT * -1;
                Flip(faceT);
            }
            return;
        }

        //是否在攻击
        if (attackT > 0)
        {
            attackT--;
            if (attackT == 1)
            {
                if (m_ani)
                {
                    m_ani.SetBool("attack", false);
                }
            }
            return;
        }

        int isWalk = 1;  //移动时，1：能走，0可不走

        if (m_moveType == 1)
        {
            bool isColliderBox = false;
            // Wall probe: a horizontal line from the center to 0.65·m_width ahead on the ground,
            // box and dbox layers. A collider counts as a wall only if it is not a trigger and not
            // tagged "bground".
            RaycastHit2D[] hit2 = Physics2D.LinecastAll(
                new Vector2(gameObject.transform.position.x, gameObject.transform.position.y),
                new Vector2(gameObject.transform.position.x + faceT * m_width / 2 * 1.3f,
                gameObject.transform.position.y),
                1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox"));
            foreach (RaycastHit2D hit in hit2)
            {
                if (hit && (!hit.collider.isTrigger) && (hit.collider.gameObject.tag != "bground"))
                {
                    isColliderBox = true;
                    break;
                }
            }

            if (isColliderBox)
            {
                isWalk = 0;
                // Setting standT means the following steps pause, and the countdown then flips the
                // enemy away from the wall.
                standT = standTime;
            }

            // Ledge probe: a diagonal line that starts half a width ahead and drops m_walkHight.
            // With width 1.6 and height 1.5 it runs from x+0.8·faceT to x+1.2·faceT and down 1.5.
            // The bground layer counts here, trigger colliders do not, and no hit means a ledge.
            hit2 = Physics2D.LinecastAll(
                new Vector2(gameObject.transform.position.x + faceT * m_width / 2, gameObject.transform.position.y),
                new Vector2(gameObject.transform.position.x + faceT * m_width / 2 * 1.5f, gameObject.transform.position.y - m_walkHight),
                1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("bground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox"));

            int groundAhead = 0;
            foreach (RaycastHit2D hit in hit2)
            {
                if (hit && (!hit.collider.isTrigger))
                {   //判断前方脚下有没有轨迹
                    groundAhead = 1;
                    break;
                }
            }
            if (groundAhead == 0)
            {
                isWalk = 0;
                standT = standTime;
            }

            //跑去玩家身后了
            if (m_target)
            {
                // If the target is on the other side from the one it faces, a short pause of 6
                // steps follows. The flip at standT 1 then turns the enemy toward the target after
                // 5 steps.
                if ((m_target.transform.position.x > gameObject.transform.position.x) && (faceT < 0))
                {
                    isWalk = 0;
                    standT = 6;
                }
                if ((m_target.transform.position.x < gameObject.transform.position.x) && (faceT > 0))
                {
                    isWalk = 0;
                    standT = 6;
                }
            }
        }
        // Type 0 never walks, even though the probe code above only runs for type 1.
        if (m_moveType == 0)
        {
            isWalk = 0;
        }
        // Type 4 skips the probes entirely and always walks.
        if (m_moveType == 4)
        {
            isWalk = 1;
        }

        //移动
        if (isWalk == 1)
        {
            // Moves along the local x axis by m_speed in the facing direction.
            transform.Translate(new Vector3(m_speed * speedRate * faceT, 0, 0));
            // The "walk" animator flag follows isWalk on every step that reaches this point.
            if (m_ani)
            {
                m_ani.SetBool("walk", true);
            }
        }
        else
        {
            if (m_ani)
            {
                m_ani.SetBool("walk", false);
            }
        }

    }

    /// <summary>
    /// Makes the same reversal and sprite mirror that the standT countdown makes.
    /// </summary>
    void onStandATime()
    {   //只有动画组件会导致这个
        faceT = faceT * -1;
        Flip(faceT);
    }

    /// <summary>
    /// Spawns the gunfire effect 1.5 units ahead and 0.5 up at z -9. It is rotated -90° when facing
    /// right and +90° when facing left, and destroyed after 5 s. A bullet is then spawned at the
    /// same x and y.
    /// </summary>
    void onFire()
    {
        if (gunSound)
        {
            gunSound.Play();
        }
        GameObject gf = Instantiate(gunfire, new Vector3(this.transform.position.x + 1.5f * faceT, this.transform.position.y + 0.5f, -9f), new Quaternion());
        if (faceT > 0)
        {
            gf.transform.Rotate(new Vector3(0f, 0f, -90f));
        }
        else
        {
            gf.transform.Rotate(new Vector3(0f, 0f, 90f));
        }

        GameObject.Destroy(gf, 5f);

        GameObject g;
        g = Instantiate(m_slug, new Vector3(gf.transform.position.x, gf.transform.position.y, 0), new Quaternion());
        // The bullet takes the prefab's name instead of Unity's "(Clone)" suffix.
        g.name = m_slug.name;
        float speed = g.GetComponent<SlugCommonScript>().m_speed;
        // The prefab speed is multiplied by faceT, so a prefab speed of 5 becomes -5 when facing
        // left.
        g.GetComponent<SlugCommonScript>().m_speed = faceT * speed;

    }

    /// <summary>
    /// Only objects tagged "slug" deal damage here. Damage comes from the bullet's m_atk, or is 1
    /// when it has no SlugCommonScript.
    /// </summary>
    void OnCollisionEnter2D(Collision2D obj)
    {
        GameObject g = obj.collider.gameObject;

        if (m_runing == 0)
        {
            return;
        }

        if (g.tag == "slug")
        {

            SlugCommonScript sc = g.GetComponent<SlugCommonScript>();
            ///在船上时，绘制的箭不会造成伤害
            if (m_onShip && sc && sc.m_fixed)
            {
                return;
            }

            if (sc)
            {
                onUnattack(g.gameObject, sc.m_atk, sc);
            }
            else
            {
                onUnattack(g.gameObject, 1f);
            }
        }


    }

    //子弹类型的敌人
    void OnTriggerEnter2D(Collider2D other)
    {
        // Activation works only while the trigger exists, the touching object is the Player, and
        // the scene mode is above 1. Destroying the trigger makes this fire once. In lower scene
        // modes the check falls through, and since m_runing is still 0 the method returns below.
        if ((m_activeTrigger) && (other.gameObject.tag == "Player"))
        {
            if (m_itemInfo && m_itemInfo.m_sceneMode > 1)
            {
                m_runing = 1;
                gameObject.tag = "enemy";
                GameObject.Destroy(m_activeTrigger);
                m_activeTrigger = null;
                return;
            }
        }

        if (m_runing == 0)
        {
            return;
        }
        // Handles bullets the same way as OnCollisionEnter2D, for bullets whose colliders are
        // triggers.
        if (other.tag == "slug")//
        {

            SlugCommonScript sc = other.GetComponent<SlugCommonScript>();
            ///在船上时，绘制的箭不会造成伤害
            if (m_onShip && sc && sc.m_fixed)
            {
                return;
            }

            if (sc)
            {
                onUnattack(other.gameObject, sc.m_atk, sc);
            }
            else
            {
                onUnattack(other.gameObject, 1f);
            }
        }

    }

    //hp减少，判断是否死亡
    public override float onUnattack(GameObject c_other, float c_atk, SlugCommonScript c_slugInfo = null, string c_type = "")
    {
        // A dormant enemy takes no damage and reports 0.
        if (m_runing == 0)
        {
            return 0;
        }
        //被攻击时变白
        if (c_other.tag == "slug")
        {
            SpriteRenderer mySpriteRenderer = GetComponent<SpriteRenderer>();
            mySpriteRenderer.material = m_whiteMat;

            setToWhite = 6;
            if (m_unatkSound)
            {
                m_unatkSound.Play();
            }
        }
        if (m_rigidBody == null)
        {
            m_rigidBody = GetComponent<Rigidbody2D>();
        }
        if (m_ani == null)
        {
            m_ani = GetComponent<Animator>();
        }
        SlugCommonScript sc = c_other.GetComponent<SlugCommonScript>();

        // The attacker's own SlugCommonScript m_atk wins over c_atk. A superSlug-layer attacker
        // forces 10000 whatever the other values are.
        float atk = c_atk;
        if (sc)
        {
            atk = sc.m_atk;
        }
        if (c_other.layer == LayerMask.NameToLayer("superSlug"))
        {
            atk = 10000f;
        }

        //扣除生命值
        m_hp -= atk;
        //判断被砸到背后还是前面
        // Without a bullet script, the attacker's side stands for the bullet's direction.
        if (sc ? sc.m_moveAngle > 90 : c_other.transform.position.x > transform.position.x)
        {
            //在背后就是两倍伤害
            if (faceT < 0)
            {
                m_hp -= atk;
            }
        }
        else if (faceT > 0)
        {
            m_hp -= atk;
        }

        // A sound is detached before playing so it survives the enemy being destroyed, and its own
        // object is destroyed 3 s later. The shared common sound is the last fallback.
        if (m_hp <= 0) //死亡
        {
            if (m_destroySound)
            {
                m_destroySound.transform.parent = null;
                m_destroySound.Play();
                Destroy(m_destroySound.gameObject, 3);
            }
            else if (m_unatkSound)
            {
                m_unatkSound.transform.parent = null;
                m_unatkSound.Play();
                Destroy(m_unatkSound.gameObject, 3);
            }
            else
            {
                GDataClassScript.Instance.m_commonUnAtkSound.Play();
            }
            EnemyManagerCScript em = GetComponent<EnemyManagerCScript>();
            if (em)
            {
                em.removeFromManager();
            }

            //如果在船上，船会减少HP
            gameObject.layer = LayerMask.NameToLayer("dust");
            if (m_onShip)
            {
                // The ship receives 10000 damage through its own onUnattack. The enemy is then
                // unparented and its body made dynamic, so it falls free of the ship.
                EnemyShipScript ship = m_onShip.GetComponent<EnemyShipScript>();
                ship.onUnattack(c_other, 10000f);
                gameObject.transform.parent = null;
                m_rigidBody.isKinematic = false;
            }

            //奖励
            m_expReward = 3;

            if (m_destoryType == 0)
            {
                killedT = 0;
            }
            if (m_destoryType == 1)
            {
                // 10000 steps keeps the corpse until the Destroy(gameObject, 5) timer below,
                // unless that many steps pass first.
                killedT = 10000;
            }
            if (m_destoryType == 2)
            {
                // Type 2 becomes a solid, dynamic body so the corpse falls over and lies on the
                // ground.
                killedT = 100;
                if (m_rigidBody)
                {
                    m_rigidBody.isKinematic = false;
                }

                if (m_box2d)
                {
                    m_box2d.isTrigger = false;
                }
            }
            //播放水敌人死亡动画
            if (m_destoryType == 3)
            {
                // Types 3 and 4 spawn one effect at the center. The body is made solid and
                // dynamic, pushed upward by 1200, and turned upside down.
                if (m_destroyEffect)
                {
                    Vector2 v = gameObject.transform.position;
                    GameObject another = Instantiate(m_destroyEffect, new Vector3(v.x, v.y, -1.0F), transform.rotation);

                    for (int i = 0; i < 0; i++)
                    {
                        v.x = this.transform.position.x - m_sRender.bounds.size.x / 2 + m_sRender.bounds.size.x * Random.Range(1, 100) / 100;
                        v.y = this.transform.position.y - m_sRender.bounds.size.y / 2 + m_sRender.bounds.size.y * Random.Range(1, 100) / 100;
                        GameObject another1 = Instantiate(m_destroyEffect, new Vector3(v.x, v.y, -1.0F), transform.rotation);
                    }
                }
                if (m_box2d)
                {
                    m_box2d.isTrigger = false;
                }
                if (m_rigidBody)
                {
                    m_rigidBody.isKinematic = false;
                    m_rigidBody.AddForce(new Vector2(0, 1200));
                }
                Vector3 v3 = gameObject.transform.localScale;
                // Taking the absolute value before negating keeps y negative, so a second lethal
                // hit does not flip the corpse upright again.
                v3.y = Mathf.Abs(v3.y) * -1;
                gameObject.transform.localScale = v3;
                killedT = 100;

            }
            //在水里的跳动动画
            if (m_destoryType == 4)
            {
                if (m_destroyEffect)
                {
                    Vector2 v = gameObject.transform.position;
                    GameObject another = Instantiate(m_destroyEffect, new Vector3(v.x, v.y, -1.0F), transform.rotation);

                    for (int i = 0; i < 0; i++)
                    {
                        v.x = this.transform.position.x - m_sRender.bounds.size.x / 2 + m_sRender.bounds.size.x * Random.Range(1, 100) / 100;
                        v.y = this.transform.position.y - m_sRender.bounds.size.y / 2 + m_sRender.bounds.size.y * Random.Range(1, 100) / 100;
                        GameObject another1 = Instantiate(m_destroyEffect, new Vector3(v.x, v.y, -1.0F), transform.rotation);
                    }
                }
                if (m_box2d)
                {
                    m_box2d.isTrigger = false;
                }
                if (m_rigidBody)
                {
                    m_rigidBody.isKinematic = false;
                    m_rigidBody.AddForce(new Vector2(0, 1200));
                }
                // TransparentFX is kept for type 4 because the dust-layer reset below excludes it.
                gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                Vector3 v3 = gameObject.transform.localScale;
                v3.y = Mathf.Abs(v3.y) * -1;
                gameObject.transform.localScale = v3;
                killedT = 100;
            }
            //destroy with time
            if (m_hpBar)
            {
                m_hpBar.GetComponent<ProgressUIScript>().setProgress(0, 30);

            }
            // This is an upper limit for all death types: the corpse is gone after 5 s even if
            // killedT has not run out.
            Destroy(gameObject, 5);

            //死亡后变成尘埃
            if (m_destoryType != 4)
            {
                gameObject.layer = LayerMask.NameToLayer("dust");
            }
            // The first reward is pushed straight up with a force of 2000. Each extra reward gets
            // a sideways force of Random.Range(1, 800) - 400, from -399 to 399. With m_rewardCount
            // 3, one rises straight up and two scatter.
            if (m_reward && m_rewardCount > 0)
            {
                if (GDataClassScript.Instance.m_rewardSound)
                {
                    GDataClassScript.Instance.m_rewardSound.Play();
                }
                GameObject go;
                go = Instantiate(m_reward, new Vector3(transform.position.x, transform.position.y, 0), transform.rotation);
                go.SetActive(true);
                Rigidbody2D rigidbody2D = go.GetComponent<Rigidbody2D>();
                if (rigidbody2D)
                {
                    rigidbody2D.isKinematic = false;
                    rigidbody2D.AddForceAtPosition(new Vector2(0f, 2000f), new Vector2(transform.position.x, transform.position.y), 0);

                }
                go.name = m_reward.name;

                for (int i = 1; i < m_rewardCount; i++)
                {
                    go = Instantiate(m_reward, new Vector3(transform.position.x, transform.position.y, 0), transform.rotation);
                    go.SetActive(true);
                    rigidbody2D = go.GetComponent<Rigidbody2D>();
                    go.name = m_reward.name;
                    if (rigidbody2D)
                    {
                        rigidbody2D.isKinematic = false;
                        rigidbody2D.AddForceAtPosition(new Vector2(Random.Range(1, 800) - 400, 2000f),
                        new Vector2(transform.position.x, transform.position.y), 0);

                    }
                }
                // Given once: a further hit on the corpse drops nothing more.
                m_rewardCount = 0;
            }
            //最后加入尘埃
            if (m_sRender == null)
            {
                m_sRender = GetComponent<SpriteRenderer>();
            }
            if (m_dustMin)
            {
                // m_dustMinCount pieces are placed inside the sprite bounds. With auto scale, a
                // roll above 50 (51 to 99, 49 of 100) gives scale 8, and otherwise scale 16. Every
                // piece gets an upward force of 30 to 89.
                for (int i = 0; i < m_dustMinCount; i++)
                {
                    Vector2 v;
                    v.x = this.transform.position.x - m_sRender.bounds.size.x / 2 + m_sRender.bounds.size.x * Random.Range(1, 100) / 100;
                    v.y = this.transform.position.y - m_sRender.bounds.size.y / 2 + m_sRender.bounds.size.y * Random.Range(1, 100) / 100;
                    GameObject dust = Instantiate(m_dustMin, new Vector3(v.x, v.y, -1.0F), transform.rotation);
                    if (m_dustMinAutoScale)
                    {
                        if (Random.Range(0, 100) > 50)
                        {
                            Vector3 newScale = dust.transform.localScale;
                            newScale.x = 8;
                            newScale.y = 8;

                            dust.transform.localScale = newScale;
                            dust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, Random.Range(30, 90)), new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), 0);
                        }
                        else
                        {
                            Vector3 newScale = dust.transform.localScale;
                            newScale.x = 16;
                            newScale.y = 16;

                            dust.transform.localScale = newScale;
                            dust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, Random.Range(30, 90)), new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), 0);
                        }
                    }
                    else
                    {
                        dust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, Random.Range(30, 90)), new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), 0);
                    }
                }
            }
        }
        else  //一般攻击
        {
            //攻击时停顿
            if (stillWhenUnact > 0)
            {
                // The freeze is handled by stillT in FixedUpdate. The animator speed of 0 is
                // undone there when stillT reaches 0.
                stillT = stillWhenUnact;
                if (m_ani)
                {
                    m_ani.speed = 0;
                }
            }
            // m_ani was fetched above, so the stagger flag can be set even on the first hit.
            m_ani.SetBool("unattack", true);
            unattackT = 2;
            if (m_hpBar)
            {
                // The bar shows the remaining fraction, for example hp 6 of max 10 gives 0.6.
                m_hpBar.GetComponent<ProgressUIScript>().setProgress(m_hp / m_hpMax, 30);
            }
            //攻击后方向改变
            if (sc ? sc.m_moveAngle > 90 : c_other.transform.position.x > transform.position.x)
            {
                m_rigidBody.AddForce(new Vector2(-200, 0));
            }
            else
            {
                m_rigidBody.AddForce(new Vector2(200, 0));
            }
            if (m_unatkSound)
            {
                m_unatkSound.transform.parent = null;
                m_unatkSound.Play();
                Destroy(m_unatkSound.gameObject, 3);
            }
            else
            {
                GDataClassScript.Instance.m_commonUnAtkSound.Play();
            }
            if (m_sRender == null)
            {
                m_sRender = GetComponent<SpriteRenderer>();
            }
            if (m_dustMin)
            {
                // Ten dust pieces are placed in a 1-unit square around the center. Scale-8 pieces
                // get an upward force of 30 to 69, while scale-16 or unscaled pieces get 10 to 29.
                for (int i = 0; i < 10; i++)
                {
                    Vector2 v;

                    float xLen = 1;
                    v.x = this.transform.position.x - xLen / 2 + xLen * Random.Range(1, 100) / 100;
                    v.y = this.transform.position.y - xLen / 2 + xLen * Random.Range(1, 100) / 100;
                    GameObject dust = Instantiate(m_dustMin, new Vector3(v.x, v.y, -1.0F), transform.rotation);
                    if (m_dustMinAutoScale)
                    {

                        if (Random.Range(0, 100) > 50)
                        {
                            Vector3 newScale = dust.transform.localScale;
                            newScale.x = 8;
                            newScale.y = 8;

                            dust.transform.localScale = newScale;
                            dust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, Random.Range(30, 70)), new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), 0);
                        }
                        else
                        {
                            Vector3 newScale = dust.transform.localScale;
                            newScale.x = 16;
                            newScale.y = 16;

                            dust.transform.localScale = newScale;
                            dust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, Random.Range(10, 30)), new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), 0);
                        }
                    }
                    else
                    {
                        dust.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0, Random.Range(10, 30)), new Vector2(transform.position.x + 0.01f, transform.position.y + 0.01f), 0);
                    }
                }
            }


        }
        // Returns the remaining hp, which can be negative after a lethal or doubled hit.
        return m_hp;
    }

    public override void setModeTo(string c_mode)
    {
        if (c_mode == "quick")
        {
            // A deeper ledge probe lets the enemy walk toward drops of up to 3 units instead of
            // 1.5.
            m_walkHight = 3f;
        }
    }

    //控制站的方向
    private void Flip(float face)
    {
        Vector3 theScale = transform.localScale;
        // The absolute value keeps the size and sets only the sign. For example, scale 2 with face
        // -1 and resFace 1 gives -2.
        theScale.x = Mathf.Abs(theScale.x) * face * resFace;
        transform.localScale = theScale;
    }

    public void updateItemInfo()
    {
        DrawableItemScript dr = gameObject.GetComponent<DrawableItemScript>();
        m_itemInfo = dr;
        // m_direction 0 faces left (-1). Any other value, or a missing DrawableItemScript, faces
        // right.
        if (dr && dr.m_direction == 0)
        {
            faceT = -1;
        }
        else
        {
            faceT = 1;
        }
        Flip(faceT);
    }

    public void startRun()
    {
        DrawableItemScript dr = gameObject.GetComponent<DrawableItemScript>();
        m_itemInfo = dr;
        if (dr && dr.m_direction == 0)
        {
            faceT = -1;
        }
        else
        {
            faceT = 1;
        }
        Flip(faceT);
        // With an activation trigger present, the facing is set now but running waits for the
        // player to touch it.
        if (m_activeTrigger == null)
        {
            m_runing = 1;
        }
    }


    public void endRun()
    {
        m_runing = 0;
    }
}
