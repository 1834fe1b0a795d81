/*
 * Loads clothing sprite sheets from Resources and puts named frames onto a set of layered
 * SpriteRenderers, then lets callers switch the m_f renderer between run, stand, jump and attack
 * frames. updateImage, called from Start, gives each assigned renderer its standing frame and
 * fills a seven-entry table for m_f; the frame setters read only from that table and do nothing
 * when m_f is unset. Every renderer and resource name is a public field, so they are set on the
 * component rather than in code.
 */
using UnityEngine;
            
public class AniScriptBak : MonoBehaviour {
    
    public SpriteRenderer m_h;
    public SpriteRenderer m_lha;
    public SpriteRenderer m_rha;
    public SpriteRenderer m_rhb;
    public SpriteRenderer m_b;
    
    public SpriteRenderer m_f;
    
    /// <summary>
    /// Filled by updateImage: 0-3 run frames, 4 stand, 5 jump, 6 attack.
    /// </summary>
    public Sprite[] m_f_imgArr;
    
    /// <summary>
    /// Each resource name selects a sheet under Resources/item/clothes, so the default loads
    /// item/clothes/Player.
    /// </summary>
    public string m_h_res = "Player";
    public string m_ha_res = "Player";
    public string m_rhb_res = "Player";
    public string m_b_res = "Player";
    public string m_f_res = "Player";

    // Use this for initialization
    void Start()
    {
        updateImage();
    }



    // Update is called once per frame
    void Update()
    {

    }


    public void updateImage()
    {
        // Each block runs only when its renderer is assigned, so an unset part skips its Resources
        // load.
        if (m_h)
        {
            var sprites = Resources.LoadAll<Sprite>("item/clothes/" + m_h_res);

            foreach (var sprite in sprites)
            {
                if (sprite.name == "h_stand_0")
                {
                    m_h.sprite = sprite;
                }

            }
        }


        if (m_lha)
        {
            // m_lha and m_rha both load the m_ha_res sheet and pick different frame names from it.
            var sprites = Resources.LoadAll<Sprite>("item/clothes/" + m_ha_res);

            foreach (var sprite in sprites)
            {
                if (sprite.name == "lha_stand_0")
                {
                    m_lha.sprite = sprite;

                }

            }
        }


        if (m_rha)
        {
            var sprites = Resources.LoadAll<Sprite>("item/clothes/" + m_ha_res);

            foreach (var sprite in sprites)
            {
                if (sprite.name == "rha_stand_0")
                {
                    m_rha.sprite = sprite;
                }

            }
        }


        if (m_rhb)
        {
            var sprites = Resources.LoadAll<Sprite>("item/clothes/" + m_rhb_res);

            foreach (var sprite in sprites)
            {
                if (sprite.name == "rhb_stand_0")
                {
                    m_rhb.sprite = sprite;

                }

            }
        }


        if (m_b)
        {
            var sprites = Resources.LoadAll<Sprite>("item/clothes/" + m_b_res);

            foreach (var sprite in sprites)
            {
                if (sprite.name == "b_stand_0")
                {
                    m_b.sprite = sprite;

                }

            }
        }


        if (m_f)
        {

            // A fresh array each call means a name not found in the new sheet leaves that slot
            // null instead of keeping an old frame.
            m_f_imgArr = new Sprite[7];

            var sprites = Resources.LoadAll<Sprite>("item/clothes/" + m_f_res);

            // Checks every name without breaking, so a duplicate name later in the sheet
            // overwrites the earlier match.
            foreach (var sprite in sprites)
            {
                if (sprite.name == "f_run_0")
                {
                    m_f_imgArr[0] = sprite;
                }
                if (sprite.name == "f_run_1")
                {
                    m_f_imgArr[1] = sprite;
                }
                if (sprite.name == "f_run_2")
                {
                    m_f_imgArr[2] = sprite;
                }
				if (sprite.name == "f_run_3")
				{
					m_f_imgArr[3] = sprite;
				}
                if (sprite.name == "f_stand_0")
                {
                    m_f_imgArr[4] = sprite;
                }
                if (sprite.name == "f_jump_0")
                {
                    m_f_imgArr[5] = sprite;
                }
                if (sprite.name == "f_attack_0")
                {
                    m_f_imgArr[6] = sprite;
                }

            }
        }
    }

    public void abc()
    {
        // Gets the SpriteRenderer on m_h's own GameObject; the loop then leaves the last sprite of
        // the sheet on it.
        SpriteRenderer sr = m_h.GetComponent<SpriteRenderer>();	//获得游戏对象的SpriteRenderer组建

        var sprites = Resources.LoadAll<Sprite>("Player/PlayerA");

        Debug.Log("..." + sr);
        foreach (var sprite in sprites)
        {
            Debug.Log(sprite.name);
            sr.sprite = sprite;
        }
    }

    public void setRunFrame0()
    {
        if (m_f)
        {
            // An index into the table built by updateImage; a null slot leaves the renderer with
            // no sprite.
            m_f.sprite = m_f_imgArr[0];
        }
    }

    public void setRunFrame1()
    {
        if (m_f)
        {
            m_f.sprite = m_f_imgArr[1];
        }
    }

    public void setRunFrame2()
    {
        if (m_f)
        {
            m_f.sprite = m_f_imgArr[2];
        }
    }

    public void setRunFrame3()
    {
        if (m_f)
        {
            m_f.sprite = m_f_imgArr[3];
        }
    }

    public void setStandFrame()
    {
        if (m_f)
        {
            m_f.sprite = m_f_imgArr[4];
        }
    }

    public void setJumpFrame()
    {
        if (m_f)
        {
            m_f.sprite = m_f_imgArr[5];
        }
    }

    public void setAttackFrame3()
    {
        if (m_f)
        {
            // Slot 6 is the f_attack_0 frame.
            m_f.sprite = m_f_imgArr[6];
        }
    }
}
