/*
 * Drives a physics box in a 2D scene: it limits how fast the box falls, reacts to collisions and
 * scatters debris when it is destroyed. Start caches the Rigidbody2D that FixedUpdate uses.
 * OnCollisionEnter2D runs several independent checks in turn: ground impact effects, letting dust
 * and reward objects pass through, hard hits that call onUnattack, and enemy-tagged dust.
 * onDestroyThis spawns every assigned debris prefab around the sprite's bounds and can cut the
 * sprite into four physics fragments. onDeleteThis runs that spawning and then destroys the box
 * itself.
 */
using UnityEngine;
public class BoxScript : ItemCommonScript
{
    /// <summary>
    /// m_dustL and m_dustR are spawned a quarter of the sprite width left and right of the center,
    /// and m_dustT a quarter of its height above it.
    /// </summary>
    public GameObject m_dustL;  
    public GameObject m_dustR;
    public GameObject m_dustT;
    public GameObject m_dustB;
    
    /// <summary>
    /// Corner prefabs are spawned at both quarter offsets. An instance on the dust layer gets an
    /// upward push of 30 to 69 and is destroyed after 3 seconds; any other instance is left as it
    /// is.
    /// </summary>
    public GameObject m_dustTL;
    public GameObject m_dustTR;
    public GameObject m_dustBL;
    public GameObject m_dustBR;
    
    /// <summary>
    /// Relative collision speed above which a hit against the box or ground layer calls onUnattack
    /// with 1000; with the default, a hit at 1200 triggers it and one at 900 does not.
    /// </summary>
    public float m_strong = 1000;

    /// <summary>
    /// m_smokeCount copies of this prefab are scattered over the sprite bounds on destruction; they
    /// get no force and are destroyed after 5 seconds.
    /// </summary>
    public GameObject m_smoke;
    public int m_smokeCount = 30;

    /// <summary>
    /// Enables the ground impact effects in OnCollisionEnter2D; off by default.
    /// </summary>
    public bool m_useCollisionEffect = false;

    /// <summary>
    /// When true, onDestroyThis builds four fragment objects, each showing one quarter of the box's
    /// sprite.
    /// </summary>
    public bool m_useAutoDust = true;

    /// <summary>
    /// Keeps a Rigidbody2D assigned in the inspector and otherwise looks one up on this object;
    /// without one, FixedUpdate does nothing.
    /// </summary>
    void Start()
    {
        if(null == m_rigidBody)
            m_rigidBody = GetComponent<Rigidbody2D>();
    }
	/// <summary>
	/// Caps the downward speed at 10 and removes sideways drift while falling. For example, a
	/// velocity of (3, -15) becomes (0, -10), while (3, 2) is left unchanged because the box is not
	/// falling.
	/// </summary>
	void FixedUpdate()
    {
        base.FixedUpdate();
        if (m_rigidBody)
            {
                Vector2 vv = m_rigidBody.velocity;
                if (vv.y < -10)
                {
                    vv.y = -10;
                }
                if(vv.y < 0)
                {
                    vv.x = 0;
                }
                m_rigidBody.velocity = vv;
            }
	}
    /// <summary>
    /// Plays the unattack sound if one is set and spawns a single m_unattackEffect at c_pos with z
    /// set to -8, then destroys it after 5 seconds.
    /// </summary>
    public override void showUnatkEffect(Vector3 c_pos,float c_angle)
    {
        if(m_unatkSound)
                m_unatkSound.Play();
        if (m_unattackEffect)
        {
            for (int i = 0; i < 1; ++i)
            {
                GameObject unattackObj = Instantiate(
                        m_unattackEffect,
                        new Vector3(c_pos.x, 
                                    c_pos.y,
                                    -8), 
                        new Quaternion());
                Destroy(unattackObj,5f);
            }
        }
    }
    /// <summary>
    /// The checks below are not exclusive, so one collision can trigger several of them, for
    /// example a hard hit from enemy dust.
    /// </summary>
    public override void OnCollisionEnter2D(Collision2D obj) 
    {
        base.OnCollisionEnter2D(obj);
        if(m_useCollisionEffect)
        {
            // On ground contact faster than 1, an effect is spawned at each contact point. Each
            // axis is scaled to 4 plus an integer from 0 to 7, which gives 4 to 11, and the effect
            // lasts 3.1 seconds.
            if (obj.relativeVelocity.magnitude > 1)
            {
                if (m_unattackEffect)
                {
                    if (obj.gameObject.layer == LayerMask.NameToLayer("ground"))
                    {
                        foreach(ContactPoint2D cp in obj.contacts)
                        {
                            GameObject unattackObj = Instantiate(
                                m_unattackEffect, 
                                new Vector3(cp.point.x, cp.point.y, -1), 
                                transform.rotation);
                            Vector3 sc = unattackObj.transform.localScale;
                            sc.x = 4 + (float)Random.Range(0, 8);
                            sc.y = 4 + (float)Random.Range(0, 8);
                            unattackObj.transform.localScale = sc;
                            Destroy(unattackObj, 3.1f);
                        }
                    }
                }
            }
        }
        
        // Dust or reward objects whose position is below the box stop colliding with it, so the
        // box falls through them instead of resting on them.
        if(obj.gameObject.layer == LayerMask.NameToLayer("dust") || 
                obj.gameObject.layer == LayerMask.NameToLayer("reward"))
        {
            if(obj.transform.position.y < transform.position.y)
            {
                // Every box and circle collider pairing is ignored because either object may carry
                // either shape; a pair with a missing component is skipped.
                ignoreCollision(
                        obj.gameObject.
                        GetComponent<BoxCollider2D>(),
                        gameObject.
                        GetComponent<BoxCollider2D>());
                ignoreCollision(
                        obj.gameObject.
                        GetComponent<BoxCollider2D>(),
                        gameObject.
                        GetComponent<CircleCollider2D>());
                ignoreCollision(
                        obj.gameObject.
                        GetComponent<BoxCollider2D>(),
                        gameObject.
                        GetComponent<PolygonCollider2D>());

                ignoreCollision(
                        obj.gameObject.
                        GetComponent<CircleCollider2D>(),
                        gameObject.
                        GetComponent<BoxCollider2D>());
                ignoreCollision(
                        obj.gameObject.
                        GetComponent<CircleCollider2D>(),
                        gameObject.
                        GetComponent<CircleCollider2D>());
                ignoreCollision(
                        obj.gameObject.
                        GetComponent<CircleCollider2D>(),
                        gameObject.
                        GetComponent<PolygonCollider2D>());
            }
        }

        // A hard landing on another box or on the ground hurts the box itself through onUnattack
        // with 1000.
        if (obj.gameObject.layer == LayerMask.NameToLayer("box") ||
            obj.gameObject.layer == LayerMask.NameToLayer("ground"))
        {
            if (obj.relativeVelocity.magnitude > m_strong)
            {
                onUnattack(this.gameObject,1000);
            }
        }
                    
        // Enemy-tagged dust that hits faster than 8 stops colliding with the box and damages it.
        if (obj.gameObject.layer == LayerMask.NameToLayer("dust") && 
            obj.gameObject.tag == "enemy")
        {
            if (obj.relativeVelocity.magnitude > 8)
            {
                ignoreCollision(
                        obj.gameObject.
                        GetComponent<BoxCollider2D>(),
                        gameObject.
                        GetComponent<BoxCollider2D>());
                ignoreCollision(
                        obj.gameObject.
                        GetComponent<BoxCollider2D>(),
                        gameObject.
                        GetComponent<CircleCollider2D>());
                ignoreCollision(
                        obj.gameObject.
                        GetComponent<BoxCollider2D>(),
                        gameObject.
                        GetComponent<PolygonCollider2D>());

                ignoreCollision(
                        obj.gameObject.
                        GetComponent<CircleCollider2D>(),
                        gameObject.
                        GetComponent<BoxCollider2D>());
                ignoreCollision(
                        obj.gameObject.
                        GetComponent<CircleCollider2D>(),
                        gameObject.
                        GetComponent<CircleCollider2D>());
                ignoreCollision(
                        obj.gameObject.
                        GetComponent<CircleCollider2D>(),
                        gameObject.
                        GetComponent<PolygonCollider2D>());
                onUnattack(this.gameObject,1000);
               
            }
             // The dust is retagged whatever its speed, so later collisions with it no longer
             // match this check.
             obj.gameObject.tag = "dust";
        }
    }
    // The engine throws on a null collider, so a pair where either shape is missing is skipped.
    void ignoreCollision(Collider2D c_a, Collider2D c_b)
    {
        if (c_a && c_b)
            Physics2D.IgnoreCollision(c_a, c_b);
    }
    /// <summary>
    /// Spawns all destruction effects and debris, then removes the box.
    /// </summary>
    public void onDeleteThis()
    {
        onDestroyThis(null);
        Destroy(gameObject);
    }
    /// <summary>
    /// Passes null so that the box's own SpriteRenderer supplies the bounds and sprite for the
    /// debris.
    /// </summary>
    public override int onDestroyThis()
    {
        return onDestroyThis(null);
    }
    /// <summary>
    /// c_sr lets a caller choose the renderer whose bounds and sprite shape the debris; when it is
    /// null, the cached m_sRender is used and fetched on first need. The method returns 0 once all
    /// spawning is done.
    /// </summary>
    public int onDestroyThis(SpriteRenderer c_sr = null)
    {
        SpriteRenderer c_realSr = c_sr;
        if(null == c_realSr)
        {
            if (null == m_sRender)
            {
                m_sRender = GetComponent<SpriteRenderer>();
            }
            c_realSr = m_sRender;
        }
        // The destroy effect is placed at the box's position with z set to -8 and is not scheduled
        // for destruction here.
        if (m_destroyEffect)
        {
            GameObject explosionObj = Instantiate(
                m_destroyEffect, 
                new Vector3(transform.position.x, transform.position.y, -8), 
                new Quaternion());
        }
        // The sound object is detached from the box so it can keep playing after the box is
        // destroyed; it is removed 3 seconds later.
        if (m_destroySound)
        {
            Debug.Log ("m_destroySound");
                    m_destroySound.gameObject.transform.parent = null;
                    m_destroySound.Play();
            Destroy(m_destroySound.gameObject,3f);
        }
        // Offsets are a quarter of the rendered bounds, so a sprite 2 units wide puts the left
        // dust 0.5 units left of the center.
        if (m_dustL)
            {
                Vector2 dustVec = new Vector2();
                dustVec.x = transform.position.x
                    - c_realSr.bounds.size.x / 4;
                dustVec.y = transform.position.y;
                GameObject leftObj = Instantiate(
                    m_dustL, 
                    new Vector3(dustVec.x, dustVec.y, -1), 
                    transform.rotation);
            }
            if (m_dustR)
            {
                Vector2 dustVec = new Vector2();
                dustVec.x = transform.position.x
                    + c_realSr.bounds.size.x / 4;
                dustVec.y = transform.position.y;
                GameObject rightObj = Instantiate(
                    m_dustR, 
                    new Vector3(dustVec.x, dustVec.y, -1), 
                    transform.rotation);
            }
            if (m_dustT)
            {
                Vector2 dustVec = new Vector2();
                dustVec.x = transform.position.x;
                dustVec.y = transform.position.y 
                    + c_realSr.bounds.size.y / 4;
                GameObject topObj = Instantiate(
                    m_dustT, 
                    new Vector3(dustVec.x, dustVec.y, -1), 
                    transform.rotation);
                // Top dust on the dust layer gets a much stronger upward push (300 to 699) than
                // the corner dust, and is destroyed after 3 seconds.
                if(topObj.layer == LayerMask.NameToLayer("dust"))
                {
                    topObj.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(0,Random.Range(300,700)),new Vector2(transform.position.x + 0.01f,transform.position.y + 0.01f));
                    Destroy(topObj,3f);
                }
            }
            if (m_dustTL)
            {
                Vector2 dustVec = new Vector2();
                dustVec.x = transform.position.x
                    - c_realSr.bounds.size.x / 4;
                dustVec.y = transform.position.y
                    + c_realSr.bounds.size.y / 4;
                GameObject topLeftObj = Instantiate(
                    m_dustTL, 
                    new Vector3(dustVec.x,dustVec.y,-1), 
                    transform.rotation);
                if(topLeftObj.layer == LayerMask.NameToLayer("dust"))
                {
                    topLeftObj.GetComponent<Rigidbody2D>().
                    AddForceAtPosition(
                        new Vector2(0,Random.Range(30,70)),
                        new Vector2(transform.position.x + 0.01f,
                        transform.position.y + 0.01f));
                    Destroy(topLeftObj,3f);
                }
            }

            if (m_dustTR)
            {
                Vector2 dustVec = new Vector2();
                dustVec.x = transform.position.x
                    + c_realSr.bounds.size.x / 4;
                dustVec.y = transform.position.y
                    + c_realSr.bounds.size.y / 4;
                GameObject topRightObj = Instantiate(
                    m_dustTR, 
                    new Vector3(dustVec.x,dustVec.y,-1), 
                    transform.rotation);
                if(topRightObj.layer == LayerMask.NameToLayer("dust"))
                {
                    topRightObj.GetComponent<Rigidbody2D>().AddForceAtPosition(
                        new Vector2(0,Random.Range(30,70)),
                        new Vector2(transform.position.x + 0.01f,transform.position.y + 0.01f));
                    Destroy(topRightObj,3f);
                }
            }

            
            if (m_dustBL)
            {
                Vector2 dustVec = new Vector2();
                dustVec.x = transform.position.x
                    - c_realSr.bounds.size.x / 4;
                dustVec.y = transform.position.y
                    - c_realSr.bounds.size.y / 4;
                GameObject bottomLeftObj = Instantiate(
                    m_dustBL, 
                    new Vector3(dustVec.x,dustVec.y,-1), 
                    transform.rotation);
                if(bottomLeftObj.layer == LayerMask.NameToLayer("dust"))
                {
                    bottomLeftObj.GetComponent<Rigidbody2D>().AddForceAtPosition(
                        new Vector2(0,Random.Range(30,70)),
                        new Vector2(transform.position.x + 0.01f,transform.position.y + 0.01f));
                    Destroy(bottomLeftObj,3f);
                }
            }

            if (m_dustBR)
            {
                Vector2 dustVec = new Vector2();
                dustVec.x = transform.position.x
                    + c_realSr.bounds.size.x / 4;
                dustVec.y = transform.position.y
                    - c_realSr.bounds.size.y / 4;
                GameObject bottomRightObj = Instantiate(
                    m_dustBR, 
                    new Vector3(dustVec.x,dustVec.y,-1), 
                    transform.rotation);
                if(bottomRightObj.layer == LayerMask.NameToLayer("dust"))
                {
                    bottomRightObj.GetComponent<Rigidbody2D>().AddForceAtPosition(
                        new Vector2(0,Random.Range(30,70)),
                        new Vector2(transform.position.x + 0.01f,transform.position.y + 0.01f));
                    Destroy(bottomRightObj,3f);
                }
            }

            // m_dustMinCount pieces are scattered: x = pos.x - width/2 + m_sRender width * r/100
            // with r from 1 to 99. With pos.x 0, width 2 and r 25, this gives -1 + 0.5 = -0.5; y
            // uses the height the same way.
            if (m_dustMin)
            {
                for(int i = 0;i < m_dustMinCount;++i)
                {
                    Vector2 dustVec = new Vector2();
                    dustVec.x = transform.position.x
                        - c_realSr.bounds.size.x / 2
                        + m_sRender.bounds.size.x * Random.Range(1, 100)/100;
                    dustVec.y = transform.position.y
                        - c_realSr.bounds.size.y / 2
                        + m_sRender.bounds.size.y * Random.Range(1, 100)/100;
                    GameObject minObj = Instantiate(
                        m_dustMin, 
                        new Vector3(dustVec.x,dustVec.y,-1), 
                        transform.rotation);
                    if(m_dustMinAutoScale)
                    {
                        // Random.Range(0,100) > 50 is true for 51 to 99, which is 49 of 100
                        // values. Those pieces get scale 4 and a push of 30 to 69, and the rest
                        // get scale 8 and a push of 10 to 29.
                        if(Random.Range(0,100) > 50)
                        {
                            
                            Vector3 scale = minObj.transform.localScale;
                            scale.x = 4;
                            scale.y = 4;
                            minObj.transform.localScale = scale;
                            minObj.GetComponent<Rigidbody2D>().
                                AddForceAtPosition(
                                    new Vector2(0,Random.Range(30,70)),
                                    new Vector2(transform.position.x + 0.01f,transform.position.y + 0.01f));
                            Destroy(minObj,5f);
                        }
                        else
                        {
                            Vector3 scale = minObj.transform.localScale;
                            scale.x = 8;
                            scale.y = 8;
                            minObj.transform.localScale = scale;
                            minObj.GetComponent<Rigidbody2D>().
                                AddForceAtPosition(
                                    new Vector2(0,Random.Range(10,30)),
                                    new Vector2(transform.position.x + 0.01f,transform.position.y + 0.01f));
                            Destroy(minObj,5f);
                        }
                    }   
                    else
                    {
                        minObj.GetComponent<Rigidbody2D>().
                            AddForceAtPosition(
                                new Vector2(0,Random.Range(10,30)),
                                new Vector2(transform.position.x + 0.01f,transform.position.y + 0.01f));
                        Destroy(minObj,5f);
                    }
                }
            }

            // Mid and big dust use the same scatter, a push of 10 to 29 and a 5-second lifetime,
            // with no scaling.
            if (m_dustMid)
            {
                for(int i = 0;i < m_dustMidCount;++i)
                {
                    Vector2 dustVec = new Vector2();
                    dustVec.x = transform.position.x
                        - c_realSr.bounds.size.x / 2
                        + m_sRender.bounds.size.x * Random.Range(1, 100)/100;
                    dustVec.y = transform.position.y
                        - c_realSr.bounds.size.y / 2
                        + m_sRender.bounds.size.y * Random.Range(1, 100)/100;
                    GameObject midObj = Instantiate(
                        m_dustMid, 
                        new Vector3(dustVec.x,dustVec.y,-1), 
                        transform.rotation);
                    midObj.GetComponent<Rigidbody2D>().
                        AddForceAtPosition(
                                new Vector2(0,Random.Range(10,30)),
                                new Vector2(transform.position.x + 0.01f,transform.position.y + 0.01f));
                    Destroy(midObj,5f);
                }
            }

             if (m_dustBig)
            {
                for(int i = 0;i < m_dustBigCount;++i)
                {
                    Vector2 dustVec = new Vector2();
                    dustVec.x = transform.position.x
                        - c_realSr.bounds.size.x / 2
                        + m_sRender.bounds.size.x * Random.Range(1, 100)/100;
                    dustVec.y = transform.position.y
                        - c_realSr.bounds.size.y / 2
                        + m_sRender.bounds.size.y * Random.Range(1, 100)/100;
                    GameObject bigObj = Instantiate(
                        m_dustBig, 
                        new Vector3(dustVec.x,dustVec.y,-1), 
                        transform.rotation);
                    bigObj.GetComponent<Rigidbody2D>().
                        AddForceAtPosition(
                            new Vector2(0,Random.Range(10,30)),
                            new Vector2(transform.position.x + 0.01f,transform.position.y + 0.01f));
                    Destroy(bigObj,5f);
                }
            }

            if (m_smoke)
            {
                for(int i = 0;i < m_smokeCount;++i)
                {
                    Vector2 dustVec = new Vector2();
                    dustVec.x = transform.position.x
                        - c_realSr.bounds.size.x / 2
                        + m_sRender.bounds.size.x * Random.Range(1, 100)/100;
                    dustVec.y = transform.position.y
                        - c_realSr.bounds.size.y / 2
                        + m_sRender.bounds.size.y * Random.Range(1, 100)/100;
                    GameObject smokeObj = Instantiate(
                        m_smoke, 
                        new Vector3(dustVec.x,dustVec.y,-1), 
                        transform.rotation);
                    Destroy(smokeObj,5f);
                }
            }
        // Each of the four passes covers one quarter of the box: i = 0 is top-left, 1 is
        // top-right, 2 is bottom-left and 3 is bottom-right. The fragment is placed at that
        // quarter's offset from the center.
        if (m_useAutoDust)
        {
            for (int i = 0; i < 4; ++i)
            {
                Vector2 dustVec = new Vector2(0, 0);
                if (i == 0)
                {
                    dustVec.x = transform.position.x
                        - c_realSr.bounds.size.x / 4;
                    dustVec.y = transform.position.y
                    + c_realSr.bounds.size.y / 4;
                }
                if (i == 1)
                {
                    dustVec.x = transform.position.x
                        + c_realSr.bounds.size.x / 4;
                    dustVec.y = transform.position.y
                    + c_realSr.bounds.size.y / 4;
                }
                if (i == 2)
                {
                    dustVec.x = transform.position.x
                        - c_realSr.bounds.size.x / 4;
                    dustVec.y = transform.position.y
                    - c_realSr.bounds.size.y / 4;
                }
                if (i == 3)
                {
                    dustVec.x = transform.position.x
                        + c_realSr.bounds.size.x / 4;
                    dustVec.y = transform.position.y
                    - c_realSr.bounds.size.y / 4;
                }

                // The fragment copies the box's scale and rotation so that its quarter sprite
                // lines up with the part of the box it came from.
                GameObject dustObj = new GameObject();
                dustObj.transform.position = new Vector3(dustVec.x, dustVec.y, -1);
                dustObj.transform.localScale = gameObject.transform.localScale;
                dustObj.transform.rotation = gameObject.transform.rotation;
                SpriteRenderer dustSP = dustObj.AddComponent<SpriteRenderer>();

                // The texture rect is split in half on each axis; Unity texture coordinates start
                // at the bottom left, so rt.y + height/2 is the upper half. A rect of (0,0,64,64)
                // gives (32,32,32,32) for i = 1.
                Rect rt = c_realSr.sprite.textureRect;
                Sprite s = new Sprite();
                if (i == 0)
                { 
                    s = Sprite.Create(c_realSr.sprite.texture,
                        new Rect(rt.x,rt.y + rt.height / 2, rt.width / 2, rt.height / 2),
                new Vector2(0.5f, 0.5f));
            }
            if (i == 1)
            {
                s = Sprite.Create(c_realSr.sprite.texture,
                    new Rect(rt.x + rt.width / 2, rt.y + rt.height / 2, rt.width / 2, rt.height / 2),
                    new Vector2(0.5f, 0.5f));
            }
            if (i == 2)
            {
                s = Sprite.Create(c_realSr.sprite.texture,
                    new Rect(rt.x, rt.y, rt.width / 2, rt.height / 2),
                    new Vector2(0.5f, 0.5f));
            }
            if (i == 3)
            {
                s = Sprite.Create(c_realSr.sprite.texture,
                    new Rect(rt.x + rt.width / 2, rt.y, rt.width / 2, rt.height / 2),
                    new Vector2(0.5f, 0.5f));
            }

            dustSP.sprite = s;
                // Each fragment is a light body with a mass of 0.1 and normal gravity, with a box
                // collider sized to its sprite. Putting it on the dust layer with the dust tag
                // makes boxes above it pass through it by the dust rule in OnCollisionEnter2D.
                Rigidbody2D dustRb = dustObj.AddComponent<Rigidbody2D>();
        dustRb.mass = 0.1f;
        dustRb.angularDrag = 0.05f;
        dustRb.gravityScale = 1;
        BoxCollider2D boxCol2D = dustObj.AddComponent<BoxCollider2D>();
        dustObj.layer = LayerMask.NameToLayer("dust");
        dustObj.tag = "dust";
        dustRb.AddForceAtPosition(
                        new Vector2(0,Random.Range(10,30)),
                        new Vector2(transform.position.x + 0.01f,transform.position.y + 0.01f));
        Destroy(dustObj, 5f);
        // The sprite from Sprite.Create is a separate object from the fragment, so it is scheduled
        // for destruction at the same time.
        Destroy(s, 5f);
    }
}
return 0;
   }
}
