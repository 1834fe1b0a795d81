/*
 * Sets an Animator's "status" integer from a global tick count in GDataClassScript.Instance, read
 * every physics step. DrawableItemScript.m_timerMode picks in which of four repeating cycles the
 * object shows (status 1) and hides (status 2). In the other cycles status is held at 0. onShow
 * and onHide play their sounds unless those are already playing.
 */
using UnityEngine;

public class TraverseCScript : MonoBehaviour
{
    private DrawableItemScript m_itemInfo;
    public AudioSource m_soundWhenShow;
    public AudioSource m_soundWhenHide;
    private int m_timer;
    private int m_mode;
    // Start is called before the first frame update
    void Start()
    {
        if (m_itemInfo == null) m_itemInfo = gameObject.GetComponent<DrawableItemScript>();
    }
    public int m_timerStep = 20;
    public int m_timerStepCount = 5;

    void FixedUpdate()
    {
        if (m_itemInfo == null) m_itemInfo = gameObject.GetComponent<DrawableItemScript>();

        // One cycle lasts m_timerStep * m_timerStepCount ticks, 100 with the defaults, and cycle picks
        // one of four cycles, so the pattern repeats every 400 ticks.
        m_timer = m_timerStep * m_timerStepCount;

        // All such objects read the same shared counter, so those with equal settings switch in
        // step.
        long tg_timer = GDataClassScript.Instance.m_timer;
        // With defaults and a counter of 250, 250 / 100 = 2 and 2 % 4 = 2, so this is cycle 2.
        int cycle = (int)(tg_timer / m_timer % 4);


        // tRun 0 forces status 0. Value 1 shows and hides within every cycle, 2 shows at the
        // cycle's start, and 3 hides partway through it.
        int tRun = 0;
        if (m_itemInfo.m_timerMode == 0) { tRun = 1; }
        // Modes 1 and 2 are complementary: mode 1 shows on cycles 0 and 2 and hides on 1 and 3,
        // and mode 2 does the reverse.
        if (m_itemInfo.m_timerMode == 1)
        {
            if (cycle == 0 || cycle == 2)
            {
                tRun = 2;
            }
            if (cycle == 1 || cycle == 3)
            {
                tRun = 3;
            }
        }
        if (m_itemInfo.m_timerMode == 2)
        {
            if (cycle == 1 || cycle == 3)
            {
                tRun = 2;
            }
            if (cycle == 0 || cycle == 2)
            {
                tRun = 3;
            }
        }

        // Modes 3 to 6 each show in one cycle and hide in the next, leaving two of the four cycles
        // idle. Mode 6 wraps from cycle 3 to cycle 0.
        if (m_itemInfo.m_timerMode == 3)
        {
            if (cycle == 0)
            {
                tRun = 2;
            }
            if (cycle == 1)
            {
                tRun = 3;
            }
        }
        if (m_itemInfo.m_timerMode == 4)
        {
            if (cycle == 1)
            {
                tRun = 2;
            }
            if (cycle == 2)
            {
                tRun = 3;
            }
        }
        if (m_itemInfo.m_timerMode == 5)
        {
            if (cycle == 2)
            {
                tRun = 2;
            }
            if (cycle == 3)
            {
                tRun = 3;
            }
        }
        if (m_itemInfo.m_timerMode == 6)
        {
            if (cycle == 3)
            {
                tRun = 2;
            }
            if (cycle == 0)
            {
                tRun = 3;
            }
        }



        if (tRun > 0)
        {
            // Position within the current cycle, 0 to m_timer - 1. With defaults in mode 0, tick
            // 20 sets status 1 and tick 80 (20 * 4) sets status 2.
            int tick = (int)tg_timer % m_timer;
            if (tRun == 1)
            {
                if (tick == m_timerStep)
                {
                    gameObject.GetComponent<Animator>().SetInteger("status", 1);
                }
                if (tick == m_timerStep * (m_timerStepCount - 1))
                {
                    gameObject.GetComponent<Animator>().SetInteger("status", 2);
                }
            }
            if (tRun == 2)
            {
                // Status 1 is set on ticks 0, 1 and 2 of the cycle.
                if (tick < 3)
                {
                    gameObject.GetComponent<Animator>().SetInteger("status", 1);
                }
            }
            if (tRun == 3)
            {
                // With the default step of 20, the hide lands on tick 40.
                if (tick == m_timerStep * 2)
                {
                    gameObject.GetComponent<Animator>().SetInteger("status", 2);
                }
            }
        }
        else
        {
            gameObject.GetComponent<Animator>().SetInteger("status", 0);
        }
    }

    public void onShow()
    {
        // The isPlaying check keeps repeated calls from restarting a clip already sounding.
        if (m_soundWhenShow && (!m_soundWhenShow.isPlaying)) m_soundWhenShow.Play();
    }
    public void onHide()
    {
        if (m_soundWhenHide && (!m_soundWhenHide.isPlaying)) m_soundWhenHide.Play();
    }

    public void startRun()
    {
        if (m_itemInfo == null) m_itemInfo = gameObject.GetComponent<DrawableItemScript>();
    }
    public void endRun()
    {

    }



}
