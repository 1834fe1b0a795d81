/*
 * Makes a trigger zone switch off collisions between m_ground and any solid object inside it. Each
 * physics step, an overlapping non-trigger collider has every box, circle and polygon collider on
 * its object set to ignore m_ground; when it leaves, those pairs are restored. Start does not fill
 * m_ground, so it is set in the inspector.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.UIElements;



public class OWGroundScript : MonoBehaviour
{
    public BoxCollider2D m_ground;
    // Start is called before the first frame update
    void Start()
    {
    }

    void FixedUpdate()
    {
    }

    void OnTriggerStay2D(Collider2D other)
    {
        // Triggers inside the zone are left alone; only solid colliders are affected.
        if(other.isTrigger)
        {
            return;
        }
        ignoreThis(other.gameObject);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if(other.isTrigger)
        {
            return;
        }
        cancelIgnoreThis(other.gameObject);
    }

    public void ignoreThis(GameObject c_obj)
    {
        // Only components on the colliding object itself are changed, not on its children or
        // parents, and only these three collider types.
        BoxCollider2D[] boxes =  c_obj.GetComponents<BoxCollider2D>();
        foreach(BoxCollider2D i in boxes)
        {
            Physics2D.IgnoreCollision(i, m_ground, true);
        }

        CircleCollider2D[] circles =  c_obj.GetComponents<CircleCollider2D>();
        foreach(CircleCollider2D i in circles)
        {
            Physics2D.IgnoreCollision(i, m_ground, true);
        }

        PolygonCollider2D[] polygons =  c_obj.GetComponents<PolygonCollider2D>();
        foreach(PolygonCollider2D i in polygons)
        {
            Physics2D.IgnoreCollision(i, m_ground, true);
        }
    }

    public void cancelIgnoreThis(GameObject c_obj)
    {
        BoxCollider2D[] boxes =  c_obj.GetComponents<BoxCollider2D>();
        foreach(BoxCollider2D i in boxes)
        {
            Physics2D.IgnoreCollision(i, m_ground, false);
        }

        CircleCollider2D[] circles =  c_obj.GetComponents<CircleCollider2D>();
        foreach(CircleCollider2D i in circles)
        {
            Physics2D.IgnoreCollision(i, m_ground, false);
        }

        PolygonCollider2D[] polygons =  c_obj.GetComponents<PolygonCollider2D>();
        foreach(PolygonCollider2D i in polygons)
        {
            Physics2D.IgnoreCollision(i, m_ground, false);
        }
    }
}
