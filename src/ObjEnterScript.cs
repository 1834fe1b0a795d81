/*
 * Spawns up to three prefabs, slots A, B and C, inside this object's BoxCollider2D once actionThis
 * activates it. Activation comes either from an EnemyManagerScript or from a Player-tagged
 * collider entering when m_actionWhenTrigger is set. FixedUpdate counts physics steps since
 * activation; each slot waits for its start step, then creates one copy per interval until its
 * count reaches zero. Each copy can be given the target, a facing toward it and a mode string
 * through its ItemCommonScript, and is registered with the manager. When every slot is used up,
 * m_allEnter becomes 1, which isAllEnter reports, and a spawner with no manager can delete itself.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.UIElements;



public class ObjEnterScript : MonoBehaviour
{
    /// <summary>
    /// Non-zero once actionThis runs; FixedUpdate does nothing before that.
    /// </summary>
    public int m_action=0;
    public int m_actionMode = 0;
    public bool m_actionWhenTrigger=false;
    public GameObject m_target;

    //A
    public bool m_randomPos = true;
    /// <summary>
    /// A slot only counts while its prefab is set; a null prefab makes the slot finished.
    /// </summary>
    public  GameObject m_objA;
    /// <summary>
    /// Physics step, counted from activation, at which this slot may start spawning.
    /// </summary>
    public long m_objAStart=0;
    /// <summary>
    /// Steps since this slot's last spawn; compared with m_objATime to pace spawns.
    /// </summary>
    private int m_objALast=0;
    /// <summary>
    /// Copies still to spawn; it drops by one per spawn and also sets the z offset.
    /// </summary>
    public int m_objACount=0;
    public int m_objATime=0;
    public bool m_objASetTarget;
    public bool m_objASetFace = true;
    /// <summary>
    /// Passed to setModeTo on each copy; empty means no mode is set.
    /// </summary>
    public string m_objAMode = string.Empty;

    //B
    public GameObject m_objB;
    public long m_objBStart=0;
    private int m_objBLast=0;
    public int m_objBCount=0;
    public int m_objBTime=0;
    public bool m_objBSetTarget;
    public bool m_objBSetFace = true;
    public string m_objBMode = string.Empty;

    //C
    public GameObject m_objC;
    public long m_objCStart=0;
    private int m_objCLast=0;
    public int m_objCCount=0;
    public int m_objCTime=0;
    public bool m_objCSetTarget;
    public bool m_objCSetFace = true;
    public string m_objCMode = string.Empty;

    /// <summary>
    /// Deleting itself when done applies only if no manager was supplied.
    /// </summary>
    public bool m_autoDelete=true;

    /// <summary>
    /// Spawn area copied from the BoxCollider2D bounds; Start and OnDrawGizmos overwrite it, so
    /// values edited in the inspector do not last.
    /// </summary>
    public Vector2 m_minPos;
    public Vector2 m_maxPos;

    /// <summary>
    /// Steps since the latest actionThis call.
    /// </summary>
    private long m_time=0;
    /// <summary>
    /// Becomes 1 once every slot is used up and freezes the spawner; nothing here resets it, so
    /// later actionThis calls spawn nothing.
    /// </summary>
    public int m_allEnter=0;

    private EnemyManagerScript m_manager;

    // Start is called before the first frame update
    void Start()
    {
        // Requires a BoxCollider2D on this object.
        BoxCollider2D a = GetComponent<BoxCollider2D>();
        
        m_minPos.x = a.bounds.min.x;
        m_minPos.y = a.bounds.min.y;
        m_maxPos.x = a.bounds.max.x;
        m_maxPos.y = a.bounds.max.y;

        m_time=0;
    }


    /// <summary>
    /// Editor preview of the spawn area, recomputed from the collider on each draw.
    /// </summary>
    void OnDrawGizmos()
    {
        BoxCollider2D a = GetComponent<BoxCollider2D>();
        
        m_minPos.x = a.bounds.min.x;
        m_minPos.y = a.bounds.min.y;
        m_maxPos.x = a.bounds.max.x;
        m_maxPos.y = a.bounds.max.y;

        float width = m_maxPos.x - m_minPos.x;
        float height = m_maxPos.y - m_minPos.y;

        Gizmos.color = new Color(1,0.5f,1,0.5f);
        Gizmos.DrawCube(new Vector3(m_minPos.x +  width/2f, m_minPos.y + height/2f, 0), new Vector3(width, height, 0));
    }

    /// <summary>
    /// c_manager may be null, and a supplied manager only fills m_target when no target is set yet.
    /// Each call restarts m_time at zero, so slots with a start step above 0 pause until that step
    /// comes round again; counts are not changed.
    /// </summary>
    public void actionThis(EnemyManagerScript c_manager)
    {
        {
            if(c_manager)
            {
                m_manager = c_manager;
                if(m_target == null)
                {
                    m_target = m_manager.m_target;
                }
            }
            m_action = 1;
            m_time = 0;
        }
    }

    public int isAllEnter()
    {
        return m_allEnter;
    }

    void FixedUpdate()
    {
        if(m_action !=0 && m_allEnter ==0)
        {
            // m_time is raised before the checks, so the first active step is 1.
            m_time +=1;
            // Stays true while any slot still has a prefab and copies left, including a slot still
            // waiting for its start step.
            bool anyLeft=false;
            if(m_objA && m_objACount>0)
            {
                if(m_time>= m_objAStart)
                {
                    // Pacing with m_objATime 3: Last goes 0, 1, 2 on the first three eligible
                    // steps and the fourth spawns. Last is then reset to 0 and the increment below
                    // makes it 1, so later copies come every 3 steps. With 0, a copy spawns every
                    // step.
                    if(m_objALast >= m_objATime)
                    {
                        // Random.Range with ints excludes 100, so each coordinate lands between 1%
                        // and 99% across the area, at z -1.
                        GameObject nA = Instantiate(m_objA, new Vector3(m_minPos.x + (m_maxPos.x - m_minPos.x) * UnityEngine.Random.Range(1,100)/100f, m_minPos.y + (m_maxPos.y - m_minPos.y) * UnityEngine.Random.Range(1, 100)/100f, -1),transform.rotation);
                        // Without random placement the copy goes to the spawner's position,
                        // including its z.
                        if(!m_randomPos)
                        {
                            nA.transform.position = gameObject.transform.position;
                        }
                        // Adds 0.1 to z per remaining copy, so earlier copies get larger z; slots
                        // B and C use 0.01 per copy.
                        nA.transform.position +=  new Vector3(0, 0, 0.1f *m_objACount);
                        m_objALast =0;
                        m_objACount -=1;

                        ItemCommonScript it = nA.GetComponent<ItemCommonScript>();
                        if(it == null)
                        {
                            // The script may sit on a child of the prefab root.
                            it = nA.GetComponentInChildren<ItemCommonScript>();
                        }
                        if(it)
                        {
                            if(m_objASetTarget &&m_target)
                            {
                                it.m_target = m_target;
                                if(m_objASetFace)
                                {
                                    // Faces +1 when the target is to the right of the spawner,
                                    // otherwise -1, including when both share the same x.
                                    if(this.transform.position.x < m_target.transform.position.x)
                                    {
                                        it.faceT = 1f;
                                    }
                                    else
                                    {
                                        it.faceT = -1f;
                                    }

                                    it.updateFace();
                                }
                            }
                            if(m_objAMode.Length>0)
                            {
                                it.setModeTo(m_objAMode);
                            }
                        }

                        // Copies spawned without a manager are not tracked here.
                        if(m_manager)
                        {
                            m_manager.addEnemy(nA);
                        }
                    }
                    m_objALast +=1;
                }
                anyLeft = true;
            }

            if(m_objB && m_objBCount>0)
            {
                if(m_time>= m_objBStart)
                {
                    if(m_objBLast >= m_objBTime)
                    {
                        GameObject nB = Instantiate(m_objB, new Vector3(m_minPos.x + (m_maxPos.x - m_minPos.x) * UnityEngine.Random.Range(1,100)/100f, m_minPos.y + (m_maxPos.y - m_minPos.y) * UnityEngine.Random.Range(1, 100)/100f, -1),transform.rotation);
                        if(!m_randomPos)
                        {
                            nB.transform.position = gameObject.transform.position;
                        }
                        nB.transform.position +=  new Vector3(0, 0, 0.01f *m_objBCount);
                        m_objBLast =0;
                        m_objBCount -=1;
                        
                        ItemCommonScript it = nB.GetComponent<ItemCommonScript>();
                        if(it == null)
                        {
                            it = nB.GetComponentInChildren<ItemCommonScript>();
                        }
                        if(it)
                        {
                            if(m_objBSetTarget && m_target)
                            {
                                it.m_target = m_target;
                                 if(m_objBSetFace)
                                {
                                    if(this.transform.position.x < m_target.transform.position.x)
                                    {
                                        it.faceT = 1f;
                                    }
                                    else
                                    {
                                        it.faceT = -1f;
                                    }

                                    it.updateFace();
                                }
                            }
                            if(m_objBMode.Length>0)
                            {
                                it.setModeTo(m_objBMode);
                            }
                        }

                        if(m_manager)
                        {
                            m_manager.addEnemy(nB);
                        }
                    }
                    m_objBLast +=1;
                }
                anyLeft = true;
            }

            if(m_objC && m_objCCount>0)
            {
                if(m_time>= m_objCStart)
                {
                    if(m_objCLast >= m_objCTime)
                    {
                        GameObject nC = Instantiate(m_objC, new Vector3(m_minPos.x + (m_maxPos.x - m_minPos.x) * UnityEngine.Random.Range(1,100)/100f, m_minPos.y + (m_maxPos.y - m_minPos.y) * UnityEngine.Random.Range(1, 100)/100f, -1),transform.rotation);
                        if(!m_randomPos)
                        {
                            nC.transform.position = gameObject.transform.position;
                        }
                        nC.transform.position +=  new Vector3(0, 0, 0.01f *m_objCCount);
                        m_objCLast =0;
                        m_objCCount -=1;

                        ItemCommonScript it = nC.GetComponent<ItemCommonScript>();
                        if(it == null)
                        {
                            it = nC.GetComponentInChildren<ItemCommonScript>();
                        }
                        if(it)
                        {
                            if(m_objCSetTarget && m_target)
                            {
                                it.m_target = m_target;
                                if(m_objCSetFace)
                                {
                                    if(this.transform.position.x < m_target.transform.position.x)
                                    {
                                        it.faceT = 1f;
                                    }
                                    else
                                    {
                                        it.faceT = -1f;
                                    }

                                    it.updateFace();
                                }
                            }
                            if(m_objCMode.Length>0)
                            {
                                it.setModeTo(m_objCMode);
                            }
                        }

                        if(m_manager)
                        {
                            m_manager.addEnemy(nC);
                        }
                    }
                    m_objCLast +=1;
                }
                anyLeft = true;
            }

            // With no manager and m_autoDelete set, the spawner is destroyed; m_allEnter is still
            // set in the same step.
            if(!anyLeft)
            {
                if(m_manager ==null && m_autoDelete)
                {
                    Destroy(gameObject);
                }
                m_allEnter =1;
            }
        }
    }

    /// <summary>
    /// Virtual, so subclasses can change how activation happens. Each Player entry sets the target
    /// again and restarts the step counter through actionThis with no manager.
    /// </summary>
    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if(m_actionWhenTrigger)
        {
            if (other.gameObject.tag == "Player")
            {
                m_target = other.gameObject;
                actionThis(null);
            }
        }
    }
}
