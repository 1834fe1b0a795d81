/*
 * Drives a moving platform that shuttles back and forth along one axis by setting its Rigidbody2D
 * velocity each physics step. startRun reads the direction and speed scaling from a
 * DrawableItemScript on the same object, picks the starting sign of m_faceT and sets m_runing.
 * FixedUpdate then moves the body until endRun stops it. Directions 0 and 2 move horizontally and
 * 1 and 3 vertically. The platform reverses at the map edges, when a linecast finds a solid
 * collider just ahead, and when it travels back past the position recorded in Start; it pauses
 * m_waitTime steps after the obstacle and start-point reversals.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.UIElements;



public class MoveItemScript : MonoBehaviour
{


    /// <summary>
    /// 1 while startRun has been called and endRun has not; any other value makes FixedUpdate do
    /// nothing.
    /// </summary>
    private int m_runing=0;
    /// <summary>
    /// Return point: the platform reverses when it travels back past this position, which is
    /// captured in Start rather than in startRun.
    /// </summary>
    private Vector3 m_startPos;
    private Rigidbody2D m_rb;
    public BoxCollider2D m_box;
    public DrawableItemScript m_info;


    /// <summary>
    /// 0 and 2 are horizontal, 1 and 3 vertical; startRun overwrites it from DrawableItemScript
    /// when one is present.
    /// </summary>
    public int m_direction=2;
    /// <summary>
    /// Physics steps left in the current pause; while it is above zero FixedUpdate holds velocity
    /// at zero.
    /// </summary>
    private int m_waitTimer=0;

    /// <summary>
    /// Sign of travel on the active axis, +1 for right or up and -1 for left or down; it is
    /// multiplied by m_speed for velocity and by 60 for the linecast length.
    /// </summary>
    private float m_faceT=-1f;
    public float m_vSpeed = 2f;
    public float m_hSpeed = 3f;
    /// <summary>
    /// Speed actually used; it stays 2 unless startRun finds m_canSpeedScale equal to 1, in which
    /// case it becomes m_hSpeed or m_vSpeed times m_speedScale.
    /// </summary>
    private float m_speed = 2f;
    /// <summary>
    /// Clearance added to half the box width before a hit causes a reversal; m_leftSpace is used
    /// while moving right and m_rightSpace while moving left.
    /// </summary>
    public float m_leftSpace = 0.1f;
    public float m_rightSpace = 0.1f;
    /// <summary>
    /// Vertical clearances: m_topSpace is used while moving up and m_bottomSpace while moving down.
    /// </summary>
    public float m_topSpace = 2.9f;
    public float m_bottomSpace = 0.35f;

    /// <summary>
    /// Pause length in FixedUpdate steps; 0 or less disables pausing.
    /// </summary>
    public int m_waitTime=30;

    // Start is called before the first frame update
    void Start()
    {
        m_startPos = gameObject.transform.position;
        // Both components are fetched lazily here and again in FixedUpdate, so assigning them in
        // the inspector is optional.
        if(m_rb == null)
        {
            m_rb = gameObject.GetComponent<Rigidbody2D>();
        }
        if(m_box == null)
        {
            m_box = gameObject.GetComponent<BoxCollider2D>();
        }
    }

    void FixedUpdate()
    {
        if(m_runing !=1)
        {
            return;
        }

        if(m_rb == null)
        {
            m_rb = gameObject.GetComponent<Rigidbody2D>();
        }

        // A pause takes up the whole step: no edge checks or linecasts run until the counter
        // reaches zero.
        if(m_waitTimer >0)
        {
            m_waitTimer -= 1;
            m_rb.velocity = new Vector2(0f, 0f);
            return;
        }


        if(m_box == null)
        {
            m_box = gameObject.GetComponent<BoxCollider2D>();
        }

        //hspeed
        if(m_direction==0 || m_direction ==2)
        {
            // Locks the unused axis; this class only ever adds the flag and never clears it.
            m_rb.constraints |= RigidbodyConstraints2D.FreezePositionY;

            // Fallback extent when no DrawableItemScript is attached; otherwise it is the map
            // width in tiles times the tile width.
            float mapWidth=1000f;
            if(m_info)
            {
                mapWidth =  m_info.m_map.m_width *  m_info.m_map.m_tiledWdith;
            }

            // Map-edge reversals keep travel within 0 to mapWidth and do not start a pause.
            if(m_faceT<0f && gameObject.transform.position.x <=0f)
            {
                m_faceT *= -1f;
            }
            else if(m_faceT >0f&& gameObject.transform.position.x >= mapWidth)
            {
                m_faceT *= -1f;
            }


            // Direction 0 starts leftwards, so it ends a cycle when moving right brings it back to
            // or past m_startPos; direction 2 is the mirror case below.
            if(m_direction == 0 && m_faceT>0f)
            {
                //right
                if(gameObject.transform.position.x >= m_startPos.x)
                {
                    m_faceT *= -1f;
                    if(m_waitTime >0)
                    {
                        m_waitTimer = m_waitTime;   
                    }
                }
            }

            if(m_direction == 2 && m_faceT<0f)
            {
                //left
                if(gameObject.transform.position.x <= m_startPos.x)
                {
                    m_faceT *= -1f;
                    if(m_waitTime >0)
                    {
                        m_waitTimer = m_waitTime;   
                    }
                }
            }

            float halfWidth = m_box.bounds.size.x/2f;
            m_rb.velocity = new Vector2(m_faceT * m_speed, 0f);
            // Casts 60 units ahead from the pivot's x at the box's vertical centre against the
            // ground, box and dbox layers, collecting every hit rather than only the first.
            RaycastHit2D[] hit = Physics2D.LinecastAll(new Vector2(this.transform.position.x, m_box.bounds.center.y), new Vector2(this.transform.position.x + 60f * m_faceT, m_box.bounds.center.y), 1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox"));
            foreach (RaycastHit2D col in hit)
            {
                // Skips empty hits, trigger colliders, this object itself and anything tagged
                // bground.
                if (col && col.collider.isTrigger == false && col.collider.gameObject != gameObject && col.collider.gameObject.tag != "bground")
                {
                    // While this platform's own box is a trigger, it passes through
                    // owground-tagged colliders.
                    if (m_box.isTrigger == true && col.collider.gameObject.tag == "owground")
                    {
                        continue;
                    }

                    MoveItemScript otherPlatform = col.collider.gameObject.GetComponent<MoveItemScript>();
                    // Another moving platform is not treated as an obstacle when either collider
                    // is a trigger.
                    if(otherPlatform && (m_box.isTrigger == true ||col.collider.isTrigger == true))
                    {
                        continue;
                    }

                    // Measured from the pivot, not from the box edge, so the threshold below adds
                    // half the width: a 2-unit-wide box with 0.1 clearance reverses once a hit is
                    // within 1.1 units.
                    var dist = Mathf.Abs(this.transform.position.x - col.point.x); //distance

                    float space = 0.1f;

                    if(m_faceT>0f)
                    {
                        space = m_leftSpace;
                    }
                    else
                    {
                        space = m_rightSpace;
                    }
                    

                    // dist > 0 excludes hits exactly at the origin. The loop stops at the first
                    // reversal, so two close hits in one step flip only once.
                    if (dist >0f && dist <( halfWidth + space))
                    {
                        m_faceT *= -1f;
                        if(m_waitTime >0)
                        {
                            m_waitTimer = m_waitTime;   
                        }
                        break;
                    }

                }
            }


        }
        else
        {
            // The vertical branch mirrors the horizontal one, using y, the map height and the top
            // and bottom clearances.
            m_rb.constraints |= RigidbodyConstraints2D.FreezePositionX;

            float mapHight=1000f;
            if(m_info)
            {
                mapHight =  m_info.m_map.m_height *  m_info.m_map.m_tiledHeight;
            }
             

            if(m_faceT<0f && gameObject.transform.position.y <= 0f)
            {
                m_faceT *= -1f;
            }
            else if(m_faceT >0f&& gameObject.transform.position.y >= mapHight)
            {
                m_faceT *= -1f;
            }

            // Direction 3 starts downwards and direction 1 upwards, so each one reverses and
            // pauses on returning to the start height.
            if(m_direction == 3 && m_faceT>0f)
            {
                //up
                if(gameObject.transform.position.y >= m_startPos.y)
                {
                    m_faceT *= -1f;
                    if(m_waitTime >0)
                    {
                        m_waitTimer = m_waitTime;   
                    }
                }
            }

            if(m_direction == 1 && m_faceT<0f)
            {
                //down 
                if(gameObject.transform.position.y <= m_startPos.y)
                {
                    m_faceT *= -1f;
                    if(m_waitTime >0)
                    {
                        m_waitTimer = m_waitTime;   
                    }
                }
            }


            //vspeed
            m_rb.velocity = new Vector2(0f, m_faceT * m_speed);

            float halfHeight = m_box.bounds.size.y/2f;
            // Three vertical probes at one, two and three quarters of the box width; for a box
            // spanning x 5 to 7 they sit at 5.5, 6 and 6.5.
            for(int i=1;i<4;i++)
            {
                RaycastHit2D[] hit;
                // Moving down also tests the dbox layer, while moving up sees only ground and box.
                if(m_faceT<0)
                {
                    hit = Physics2D.LinecastAll(new Vector2(m_box.bounds.min.x + m_box.bounds.size.x/4f *i, this.transform.position.y), new Vector2(m_box.bounds.min.x + m_box.bounds.size.x/4f *i, this.transform.position.y + 60f * m_faceT), 1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox"));
                }
                else 
                {
                    hit = Physics2D.LinecastAll(new Vector2(m_box.bounds.min.x + m_box.bounds.size.x/4f *i, this.transform.position.y), new Vector2(m_box.bounds.min.x + m_box.bounds.size.x/4f *i, this.transform.position.y + 60f * m_faceT), 1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box"));
                }

                int reversed=0;
                foreach(RaycastHit2D col in hit)
                {
                    if (col && col.collider.isTrigger == false && col.collider.gameObject != gameObject && col.collider.gameObject.tag != "bground")
                    {
                        if (m_box.isTrigger == true && col.collider.gameObject.tag == "owground")
                        {
                            continue;
                        }

                        

                        MoveItemScript otherPlatform = col.collider.gameObject.GetComponent<MoveItemScript>();
                        if(otherPlatform && (m_box.isTrigger == true ||col.collider.isTrigger == true))
                        {
                            continue;
                        }

                        var dist = Mathf.Abs(this.transform.position.y - col.point.y); //distance

                        float space = 0.1f;

                        if(m_faceT>0f)
                        {
                            space = m_topSpace;
                        }
                        else
                        {
                            space = m_bottomSpace;
                        }

                        if (dist >0 && dist < (halfHeight + space))
                        {   
                            // When this platform descends onto another that is rising, the other
                            // is forced downward and given its own pause, so the two move apart.
                            if(otherPlatform && m_faceT<0 && otherPlatform.m_faceT>0)
                            {
                                otherPlatform.m_faceT = -1f;
                                if(otherPlatform.m_waitTime >0)
                                {
                                    otherPlatform.m_waitTimer = otherPlatform.m_waitTime;   
                                }

                            }
                            m_faceT *= -1f;
                            if(m_waitTime >0)
                            {
                                m_waitTimer = m_waitTime;   
                            }
                            // Also stops the remaining probes, so one step reverses at most once.
                            reversed = 1;
                            break;
                        }

                    }
                }

                if(reversed ==1)
                {
                    break;
                }
            }
        }
    }



    public void configFormDrawbleItem()
    {
    }

    /// <summary>
    /// Must be called before any motion happens. m_info is replaced even when no DrawableItemScript
    /// exists, and the Animator's start trigger fires if an Animator is present.
    /// </summary>
    public void startRun()
    {
        DrawableItemScript info = gameObject.GetComponent<DrawableItemScript>();
        m_info = info;
        if(info)
        {
            m_direction = info.m_direction;
        }

        if(m_info && m_info.m_canSpeedScale==1)
        {
            if(m_direction==0 || m_direction ==2)
            {
                m_speed = m_hSpeed * m_info.m_speedScale;
            }
            else
            {
                m_speed = m_vSpeed * m_info.m_speedScale;
            }
        }
        

        // Starting sign per direction: 0 and 3 start negative and 1 and 2 positive, so each one
        // moves away from m_startPos before coming back to it.
        if(m_direction==0)
        {
            m_faceT=-1f;
        }
        if(m_direction==1)
        {
            m_faceT=1f;
        }
        if(m_direction==2)
        {
            m_faceT=1f;
        }
        if(m_direction==3)
        {
            m_faceT=-1f;
        }

        m_runing=1;
    
        Animator a = gameObject.GetComponent<Animator>();
        if(a)
        {
            a.SetTrigger("start");
        }
    }
    public void endRun()
    {
        m_runing=0;
        // FixedUpdate no longer sets the velocity, so the body is stopped here.
        if(m_rb)
        {
            m_rb.velocity = new Vector2(0f, 0f);
        }
    }

}
