/*
 * LED console that reveals lines one at a time. AddString appends to a feed list, and Update moves
 * one feed line into an 8-slot queue every 0.05 seconds, newest first. Queued lines are drawn from
 * the bottom up, 6 pixels apart, stopping at the first empty slot. On its first Update the display
 * also hides corner pixels once through DoCutOut.
 */
using System.Collections.Generic;
using UnityEngine;

public  class rmUiLedConsole : rmUiLedDisplay
{
    private string[] m_queue;
    private List<string> m_feedList;
    private float m_feedTimer;
    private bool m_doCutOut = true;

    public rmUiLedConsole()
    {
        m_queue = new string[8];
        m_feedList = new List<string>();
    }

    public void DoCutOut()
    {
        // Lines drawn in HidePixel mode hide pixels instead of colouring them. Three lines of
        // shrinking length at the top and bottom edges shape the left corners, and Decal is
        // restored afterwards.
        SetBlendMode(BlendMode.HidePixel);
        RenderLine(0, 2, 6, 2, Color.red);
        RenderLine(0, 1, 15, 1, Color.red);
        RenderLine(0, 0, 25, 0, Color.red);
        RenderLine(0, m_pixHeight - 3, 6, m_pixHeight - 3, Color.red);
        RenderLine(0, m_pixHeight - 2, 15, m_pixHeight - 2, Color.red);
        RenderLine(0, m_pixHeight - 1, 25, m_pixHeight - 1, Color.red);
        SetBlendMode(BlendMode.Decal);
    }

    override public void Update()
    {
        base.Update();

        m_feedTimer -= Time.deltaTime;
        if (m_feedTimer < 0)
        {
            m_feedTimer = 0.05f;
            if (0 < m_feedList.Count)
            {
                string str = m_feedList[0];
                // Remove takes out the first equal entry, which is the one at index 0.
                m_feedList.Remove(str);
                AddStringTorenderQueue(str);
            }
        }

        int x = 2;
        int y = m_pixHeight - 6;

        foreach (string qstr in m_queue)
        {
            if (null == qstr)
            {
                break;
            }
            BlitText(x, y, qstr, null, 1f, 1f, 4f, 1f);
            y -= 6;
        }

        if (m_doCutOut)
        {
            DoCutOut();
            m_doCutOut = false;
        }
    }

    public void AddString(string str)
    {
        m_feedList.Add(str);
    }

    public void Clear()
    {
        // Only pending feed lines are dropped; lines already in the queue stay on screen.
        m_feedList.Clear();
    }

    private void AddStringTorenderQueue(string str)
    {
        // Shifts every slot down by one, dropping the oldest line in the last slot, then puts the
        // new line first.
        for (int i = m_queue.Length - 1; i > 0; --i)
        {
            m_queue[i] = m_queue[i - 1];
        }
        m_queue[0] = str;
    }
}
