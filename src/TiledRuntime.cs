using UnityEngine;

/// <summary>
/// Links one placed tile to its map and cell so the map can rebuild neighbours when it goes.
/// </summary>
public class TiledRuntime : MonoBehaviour
{
    public TiledMapDraw main;
    public int m_x;
    public int m_y;

    public float m_hp = 3f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

     void OnTriggerEnter2D(Collider2D other)
    {

    }
}
