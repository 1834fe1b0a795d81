/*
 * Keeps a grid of tile objects under this transform and picks each tile's art again when its
 * neighbours change. Start finds child objects tagged "tiled" or "tiledGround", maps their
 * positions to cells, fills tagArray and objArray, and links each tile to a TiledRuntime.
 * OnATiledDestroy marks a cell empty. autoMake then chooses a prefab and rotation for each of the
 * eight surrounding cells, and setTiled swaps in the new object. A separate flat TiledTagArray of
 * painted values 1 to 4, written through setArrayValue, is drawn over the grid by OnDrawGizmos,
 * and TestArray is a parallel flat grid of the same layout.
 */
using UnityEngine;

public class TiledMapDraw : MonoBehaviour
{
    /// <summary>
    /// Read only by resizeTiledArray: 0 fills the fresh TiledTagArray with 1, so every cell is
    /// painted, and any other value leaves it all 0.
    /// </summary>
    public int m_mode = 0;
    public int mapWidth = 30;
    public int mapHeight = 30;
    /// <summary>
    /// Runtime occupancy indexed [x, y], where 1 means filled. Start builds it and OnATiledDestroy
    /// clears cells. It is sized from mapWidth and mapHeight once in Start and is independent of
    /// the serialized TiledTagArray.
    /// </summary>
    public int[,] tagArray;
    /// <summary>
    /// Object standing in each cell, set by Start and setTiled. clearTiled and setTiled destroy
    /// whatever it holds before emptying or replacing the cell.
    /// </summary>
    public Object[,] objArray;

    /// <summary>
    /// When set, tiles created by setTiled are parented here instead of under this object.
    /// </summary>
    public GameObject m_baseObject   = null;
    public GameObject m_sizeObject   = null;

    public float m_pixcelScale = 8.0f;
    public float m_layerAdder = 1.0f;
    public GameObject[] m_layer = new GameObject[4];

    /// <summary>
    /// Painted values kept flat in row-major order at index y * mapWidth + x, so cell (3, 2) on a
    /// 30-wide map is entry 63. The 900 default matches the 30 x 30 default size, and
    /// resizeTiledArray reallocates it for other sizes.
    /// </summary>
    [SerializeField]
    private int[] TiledTagArray = new int[900];
    public int[] TestArray = new int[900];

    /// <summary>
    /// World-space cell size. Start uses it to turn child positions into cells and setTiled uses it
    /// to place new tiles, while OnDrawGizmos overwrites it when m_sizeObject is set.
    /// </summary>
    public float width = 1.27999f;
    public float height = 1.27999f;
    public float wBorder = 0.08f;
    public float hBorder = 0.08f;
    public int tiledBorderCount = 3;

    public int m_grassRate = 30;

    public int m_penSize = 1;
    public int m_pen = 1;
    public string m_penRes1 = "TiledA";  public int m_penRes1Type = 1;
    public string m_penRes2 = "TiledB";  public int m_penRes2Type = 2;
    public string m_penRes3 = "TiledC";  public int m_penRes3Type = 3;
    public string m_penRes4 = "TiledD";  public int m_penRes4Type = 4;

    public string m_backgroundARes = "BackgroundB";
    public Vector2 m_backgroundASize = new Vector2(0.5f, 0.7f);
    public string m_backgroundBRes = "BackgroundB";
    public Vector2 m_backgroundBSize = new Vector2(0.3f, 0.5f);

    public GameObject m_tiled0TL        = null;
    public GameObject m_tiled0TM        = null;
    public GameObject m_tiled0TR        = null;
    public GameObject m_tiled0ML        = null;
    public GameObject m_tiled0MM        = null;
    public GameObject m_tiled0MR        = null;
    public GameObject m_tiled0BL        = null;
    public GameObject m_tiled0BM        = null;
    public GameObject m_tiled0BR        = null;

    public GameObject m_tiled0Simple    = null;
    public GameObject m_tiled0Simple1Face = null;
    public GameObject m_tiled0Simple2Face = null;

    public GameObject m_grass1 = null;
    public GameObject m_grass2 = null;
    public GameObject m_grass3 = null;

    void Start()
    {
        // Both grids are allocated from the size at this moment, with cells starting at 0 and
        // null.
        tagArray = new int[mapWidth, mapHeight];
        objArray = new Object[mapWidth, mapHeight];

        // GetComponentsInChildren returns this object's own Transform and descendants at every
        // depth, so a tagged object anywhere below is registered.
        Transform[] transforms = this.GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++)
        {
            Transform tObject = transforms[i];
            if (tObject.tag == "tiled" || tObject.tag == "tiledGround")
            {

                // The cast truncates: a child 2.6 units right of the origin with width 1.28 gives
                // 2.03 and lands in column 2. The range check then drops anything outside the
                // grid.
                int cX = (int)((tObject.position.x - this.transform.position.x) / width);
                int cY = (int)((tObject.position.y - this.transform.position.y) / height);
                if (cX >= 0 && cY >= 0 && cX < mapWidth && cY < mapHeight)
                {
                    tagArray[cX, cY] = 1;
                    objArray[cX, cY] = tObject.gameObject;

                    TiledRuntime r = tObject.gameObject.GetComponent<TiledRuntime>();
                    // A tile with no TiledRuntime of its own gets one with 3 hit points. main, m_x
                    // and m_y record the owning map and the cell on the tile.
                    if (r == null) { r = tObject.gameObject.AddComponent<TiledRuntime>(); r.m_hp = 3f; }

                    r.main = this;
                    r.m_x = cX;
                    r.m_y = cY;
                }
            }
        }
    }

    void Update()
    {
    }

    public void setArrayValue(int c_x, int c_y, int c_value)
    {
        Debug.Log("c_x: " + c_x + " c_y: " + c_y);
        // Writes the row-major slot, so with mapWidth 30 the call (4, 1) writes entry 34.
        TiledTagArray[c_y * mapWidth + c_x] = c_value;    
    }

    public int getArrayValue(int c_x, int c_y)
    {
        // Coordinates off the grid read as 0, so callers such as OnDrawGizmos can probe any cell
        // without indexing outside the array.
        if(c_x < 0 || c_x >= mapWidth)
        {
            return 0;
        }
        if (c_y < 0 || c_y >= mapHeight)
        {
            return 0;
        }
        return TiledTagArray[c_y * mapWidth + c_x];
    }

    public void setTestValue(int c_x, int c_y, int c_value)
    {
        TestArray[c_y * mapWidth + c_x] = c_value;
    }

    public int getTestValue(int c_x, int c_y)
    {
        if (c_x < 0 || c_x >= mapWidth)
        {
            return 0;
        }
        if (c_y < 0 || c_y >= mapHeight)
        {
            return 0;
        }
        return TestArray[c_y * mapWidth + c_x];
    }

    public void resizeTiledArray()
    {
        // New arrays of mapWidth * mapHeight entries replace the old ones, so all painted values
        // are lost. A 20 x 10 map, for example, gets 200 entries.
        TiledTagArray = new int[mapWidth * mapHeight];
        TestArray = new int[mapWidth * mapHeight];
        for (int i = 0; i < mapWidth * mapHeight; i++)
        {
            TestArray[i] = 0;
            if (m_mode == 0) { TiledTagArray[i] = 1;  }
            else                 { TiledTagArray[i] = 0; }
        }
    }

    public void clearTestArray()
    {
        for (int i = 0; i < mapWidth * mapHeight; i++)
        {
            TestArray[i] = 0;
        }
    }

    
    void OnDrawGizmos()
    {
        if(m_sizeObject != null)
        {
            // Both cell dimensions come from the sprite's horizontal bound size. They are written
            // back into width and height, which Start and setTiled also read.
            SpriteRenderer sp = (SpriteRenderer)m_sizeObject.GetComponent("SpriteRenderer");
            width = sp.bounds.size.x;
            height = sp.bounds.size.x;    
        }

        Vector3 pos = transform.position;

        Gizmos.color = new Color(1f, 0.5f, 1f, 0.38f);
        // Draws mapHeight horizontal lines and mapWidth vertical lines, one per cell step,
        // starting at the origin.
        for (int i = 0; i < mapHeight; i++)
        {
            Gizmos.DrawLine(new Vector3(pos.x, pos.y + i * height, 0), new Vector3(pos.x + mapWidth * width, pos.y + i * height, 0));
        }
        for (int i = 0; i < mapWidth; i++)
        {
            Gizmos.DrawLine(new Vector3(pos.x + i * width, pos.y, 0), new Vector3(pos.x + i * width, pos.y + mapHeight * height, 0));
        }

        // Here y walks columns up to mapWidth and x walks rows up to mapHeight, matching
        // getArrayValue(column, row). Each cube is centred half a cell into its cell.
        for (int y = 0; y < mapWidth; y++)
        {
            for (int x = 0; x < mapHeight; x++)
            {
                // Values 1 to 4 get pink, yellow, green and red fills, and any other value draws
                // nothing.
                if (getArrayValue(y, x) == 1)
                {
                    Gizmos.color = new Color(1f, 0.5f, 1f, 0.18f);
                    Gizmos.DrawCube(new Vector3(pos.x + y * width + width / 2.0f, pos.y + x * height + height / 2.0f, 0), new Vector3(width, height, 1));
                }
                if (getArrayValue(y, x) == 2)
                {
                    Gizmos.color = new Color(1f, 1f, 0f, 0.18f);
                    Gizmos.DrawCube(new Vector3(pos.x + y * width + width / 2.0f, pos.y + x * height + height / 2.0f, 0), new Vector3(width, height, 1));
                }
                if (getArrayValue(y, x) == 3)
                {
                    Gizmos.color = new Color(0f, 1f, 0f, 0.18f);
                    Gizmos.DrawCube(new Vector3(pos.x + y * width + width / 2.0f, pos.y + x * height + height / 2.0f, 0), new Vector3(width, height, 1));
                }
                if (getArrayValue(y, x) == 4)
                {
                    Gizmos.color = new Color(1f, 0f, 0f, 0.30f);
                    Gizmos.DrawCube(new Vector3(pos.x + y * width + width / 2.0f, pos.y + x * height + height / 2.0f, 0), new Vector3(width, height, 1));
                }
            }
        }
    }




    public void OnATiledDestroy(int c_x,int c_y)
    {
        // Only the occupancy of the given cell changes here. The cell itself is not passed to
        // autoMake, while each of the eight neighbours is, and autoMake skips the ones off the
        // grid.
        tagArray[c_x, c_y] = 0;

        // Each rebuilt neighbour is a new instance, so its TiledRuntime starts over from the
        // prefab's values or from 3 hit points.
        autoMake(c_x - 1, c_y);
        autoMake(c_x + 1, c_y);
        autoMake(c_x, c_y - 1);
        autoMake(c_x, c_y + 1);

        autoMake(c_x - 1, c_y - 1);
        autoMake(c_x - 1, c_y + 1);
        autoMake(c_x + 1, c_y - 1);
        autoMake(c_x + 1, c_y + 1);
    }

    //-----------------------------------------------------------------------------------------------
    private void clearTiled(int c_x,int c_y)
    {
        GameObject tmpObj = (GameObject)objArray[c_x, c_y];
        if (tmpObj != null)
        {
            // The objArray slot keeps its reference. Unity's equality makes a destroyed object
            // compare equal to null once destruction runs at the end of the frame.
            Destroy(tmpObj);
        }
    }

    private void setTiled(int c_x,int c_y, Object c_prefab, float c_angle = 0.0f)
    {
        GameObject tmpObj = (GameObject)objArray[c_x, c_y];
        if (tmpObj != null)
        {
            Debug.Log("setTiled Destray");
            Destroy(tmpObj);
        }
        // Centre of the cell in world space. For cell (2, 1) with 1.28-unit cells and the origin
        // at 0, the tile goes to (3.2, 1.92).
        Vector3 vPos = new Vector3(c_x * width + width / 2.0f + this.transform.position.x, c_y * height + height / 2.0f + +this.transform.position.y, 0);


        GameObject cloneObject = null;
        // A missing prefab falls back to m_tiled0MM. If that is unset too, nothing is placed,
        // though the old object has already been destroyed.
        if (c_prefab == null)
        {
            Debug.Log("c_prefab == null");
            if (m_tiled0MM == null) return;
            cloneObject = Instantiate(m_tiled0MM, vPos,this.transform.rotation);
        }
        else
        {
            cloneObject = (GameObject)Instantiate(c_prefab, vPos, this.transform.rotation);
        }

        // Setting parent keeps the world position just computed.
        if (m_baseObject == null) cloneObject.transform.parent = this.transform;
        else cloneObject.transform.parent = m_baseObject.transform;

        TiledRuntime r = cloneObject.gameObject.GetComponent<TiledRuntime>();
        if (r == null) { r = cloneObject.gameObject.AddComponent<TiledRuntime>(); r.m_hp = 3f; }

        r.main = this;
        r.m_x = c_x;
        r.m_y = c_y;

        // An angle of zero leaves the clone at this object's rotation. Positive angles turn it
        // about z, so 180 flips a piece to face the opposite way.
        if (c_angle > 0f)
        {
            cloneObject.transform.Rotate(new Vector3(0, 0, c_angle));
        }

        // Recording the clone lets the next rebuild of this cell destroy it.
        objArray[c_x, c_y] = cloneObject;

    }

        private void autoMake(int c_x,int c_y)
    {
        // A neighbour outside the grid has no cell to rebuild.
        if (c_x < 0 || c_y < 0 || c_x >= mapWidth || c_y >= mapHeight)
        {
            return;
        }

        // An empty cell only has its object removed, and no art is chosen.
        if (getTiledID(c_x, c_y) == 0)
        {
            clearTiled(c_x, c_y);
            return;
        }

        GameObject tmpObj = (GameObject)objArray[c_x, c_y];

        // Only objects tagged "tiled" are swapped, so anything else here, such as a "tiledGround"
        // tile found by Start, keeps its art. An empty slot passes on and gets a new tile.
        if (tmpObj && tmpObj.tag != "tiled")
        {
            return;
        }
        
        // From here on only the four orthogonal neighbours decide the piece, off-grid ones reading
        // as 0, and the first matching pattern returns. A cell with filled left and right but
        // empty cells above and below, for example, gets m_tiled0Simple2Face turned 180 degrees.
        if (getTiledID(c_x - 1, c_y) == 0 && getTiledID(c_x + 1, c_y) == 0 &&
            getTiledID(c_x, c_y - 1) == 0 && getTiledID(c_x, c_y + 1) == 0)
        {
            //四方向に主軸なし
            if (m_tiled0Simple != null)
            {
                setTiled(c_x, c_y, m_tiled0Simple, 180f);
            }
            else
            {
                //四方向に主軸なし
                setTiled(c_x, c_y, m_tiled0TM);
            }

            return;
        }

        // c_y - 1 is the cell below and c_y + 1 the one above, because setTiled places higher rows
        // at larger world y.
        if (getTiledID(c_x - 1, c_y) == 0 && getTiledID(c_x + 1, c_y) == 0 &&
            getTiledID(c_x, c_y - 1) == 1 && getTiledID(c_x, c_y + 1) == 1)
        {
            //上下のみ
            setTiled(c_x, c_y, m_tiled0Simple2Face, 000f);
            return;
        }

        if (getTiledID(c_x - 1, c_y) == 1 && getTiledID(c_x + 1, c_y) == 1 &&
            getTiledID(c_x, c_y - 1) == 0 && getTiledID(c_x, c_y + 1) == 0)
        {
            //左右のみ
            setTiled(c_x, c_y, m_tiled0Simple2Face, 180f);
            return;
        }

        //--------------------------------------
        if (getTiledID(c_x - 1, c_y) == 1 && getTiledID(c_x + 1, c_y) == 0 &&
            getTiledID(c_x, c_y - 1) == 0 && getTiledID(c_x, c_y + 1) == 0)
        {
            //左のみ
            setTiled(c_x, c_y, m_tiled0Simple1Face, 000f);
            return;
        }
        if (getTiledID(c_x - 1, c_y) == 0 && getTiledID(c_x + 1, c_y) == 1 &&
            getTiledID(c_x, c_y - 1) == 0 && getTiledID(c_x, c_y + 1) == 0)
        {
            //右のみ
            setTiled(c_x, c_y, m_tiled0Simple1Face, 180f);
            return;
        }
        if (getTiledID(c_x - 1, c_y) == 0 && getTiledID(c_x + 1, c_y) == 0 &&
            getTiledID(c_x, c_y - 1) == 1 && getTiledID(c_x, c_y + 1) == 0)
        {
            //下のみ
            setTiled(c_x, c_y, m_tiled0Simple1Face, 90f);
            return;
        }
        if (getTiledID(c_x - 1, c_y) == 0 && getTiledID(c_x + 1, c_y) == 0 &&
            getTiledID(c_x, c_y - 1) == 0 && getTiledID(c_x, c_y + 1) == 1)
        {
            //上のみ
            setTiled(c_x, c_y, m_tiled0Simple1Face, 270f);
            return;
        }
        //--------------------------------------
        if (getTiledID(c_x - 1, c_y) == 0 && getTiledID(c_x + 1, c_y) == 0 &&
            getTiledID(c_x, c_y - 1) == 1 && getTiledID(c_x, c_y + 1) == 0)
        {
            //下方向のみ
            setTiled(c_x, c_y, m_tiled0BM, 180f);
            return;
        }
        if (getTiledID(c_x - 1, c_y) == 1 && getTiledID(c_x + 1, c_y) == 1 &&
            getTiledID(c_x, c_y - 1) == 1 && getTiledID(c_x, c_y + 1) == 0)
        {
            //左・右・下
            setTiled(c_x, c_y, m_tiled0BM, 180f);
            return;
        }
        // If a corner prefab is unset, this picks the next one in line, from m_tiled0BR to
        // m_tiled0TM to m_tiled0ML. setTiled's own fallback to m_tiled0MM covers a last null.
        if (getTiledID(c_x - 1, c_y) == 0 && getTiledID(c_x + 1, c_y) == 1 &&
            getTiledID(c_x, c_y - 1) == 1 && getTiledID(c_x, c_y + 1) == 0)
        {
            //右・下
            if (m_tiled0BR != null) setTiled(c_x, c_y, m_tiled0BR, 180f);
            else if (m_tiled0TM != null) setTiled(c_x, c_y, m_tiled0TM, 000f);
            else setTiled(c_x, c_y, m_tiled0ML, 000f);
            return;
        }
        if (getTiledID(c_x - 1, c_y) == 1 && getTiledID(c_x + 1, c_y) == 0 &&
            getTiledID(c_x, c_y - 1) == 1 && getTiledID(c_x, c_y + 1) == 0)
        {
            //左・下
            if (m_tiled0BL != null) setTiled(c_x, c_y, m_tiled0BL, 180f);
            else if (m_tiled0TM != null) setTiled(c_x, c_y, m_tiled0TM, 000f);
            else setTiled(c_x, c_y, m_tiled0MR, 000f);
            return;
        }
        //--------------------------------------
        if (getTiledID(c_x - 1, c_y) == 0 && getTiledID(c_x + 1, c_y) == 0 &&
            getTiledID(c_x, c_y - 1) == 1 && getTiledID(c_x, c_y + 1) == 1)
        {
            //上下
            setTiled(c_x, c_y, m_tiled0MM, 000f);
            return;
        }
        if (getTiledID(c_x - 1, c_y) == 1 && getTiledID(c_x + 1, c_y) == 1 &&
            getTiledID(c_x, c_y - 1) == 1 && getTiledID(c_x, c_y + 1) == 1)
        {
            //上下左右
            setTiled(c_x, c_y, m_tiled0MM, 000f);
            return;
        }
        if (getTiledID(c_x - 1, c_y) == 0 && getTiledID(c_x + 1, c_y) == 1 &&
            getTiledID(c_x, c_y - 1) == 1 && getTiledID(c_x, c_y + 1) == 1)
        {
            //上・下・右
            setTiled(c_x, c_y, m_tiled0ML, 000f);
            return;
        }
        if (getTiledID(c_x - 1, c_y) == 1 && getTiledID(c_x + 1, c_y) == 0 &&
            getTiledID(c_x, c_y - 1) == 1 && getTiledID(c_x, c_y + 1) == 1)
        {
            //上・下・左
            setTiled(c_x, c_y, m_tiled0MR, 000f);
            return;
        }
        //--------------------------------------
        if (getTiledID(c_x - 1, c_y) == 0 && getTiledID(c_x + 1, c_y) == 0 &&
            getTiledID(c_x, c_y - 1) == 0 && getTiledID(c_x, c_y + 1) == 1)
        {
            //上方向のみ
            setTiled(c_x, c_y, m_tiled0BM, 000f);
            return;
        }
        if (getTiledID(c_x - 1, c_y) == 1 && getTiledID(c_x + 1, c_y) == 1 &&
            getTiledID(c_x, c_y - 1) == 0 && getTiledID(c_x, c_y + 1) == 1)
        {
            //左・右・上のみ
            setTiled(c_x, c_y, m_tiled0BM, 000f);
            return;
        }
        // Same chain for the upper corners, falling back from m_tiled0BL to m_tiled0BM to
        // m_tiled0ML.
        if (getTiledID(c_x - 1, c_y) == 0 && getTiledID(c_x + 1, c_y) == 1 &&
            getTiledID(c_x, c_y - 1) == 0 && getTiledID(c_x, c_y + 1) == 1)
        {
            //右・上
            if (m_tiled0BL != null) setTiled(c_x, c_y, m_tiled0BL, 000f);
            else if (m_tiled0BM != null) setTiled(c_x, c_y, m_tiled0BM, 000f);
            else setTiled(c_x, c_y, m_tiled0ML, 000f);
            return;
        }
        if (getTiledID(c_x - 1, c_y) == 1 && getTiledID(c_x + 1, c_y) == 0 &&
            getTiledID(c_x, c_y - 1) == 0 && getTiledID(c_x, c_y + 1) == 1)
        {
            //左・上
            if (m_tiled0BR != null) setTiled(c_x, c_y, m_tiled0BR, 000f);
            else if (m_tiled0BM != null) setTiled(c_x, c_y, m_tiled0BM, 000f);
            else setTiled(c_x, c_y, m_tiled0MR, 000f);
            return;
        }
        // Reached only when a neighbour holds a value other than 0 or 1, since the patterns above
        // cover all sixteen 0/1 combinations.
        setTiled(c_x, c_y, m_tiled0MM, 000f);
    }

    /// <summary>
    /// Off-grid reads as empty, so tiles on the map border pick edge art as if open space lay
    /// beyond.
    /// </summary>
    private int getTiledID(int c_x,int c_y)
    {
        if (c_x < 0) return 0;
        if (c_y < 0) return 0;
        if (c_x >= mapWidth) return 0;
        if (c_y >= mapHeight) return 0;
        return tagArray[c_x, c_y];
    }
}
