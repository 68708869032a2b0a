/*
 * Moves a subset of a shared pixel-position array as one rigid group. The constructor records each
 * listed pixel's offset from the group position, and SetPosition rewrites those entries from a new
 * position. MoveTo, followed by a per-frame Update, glides the group linearly from its current
 * position to a target.
 */
using UnityEngine;

public class rmPixeGroup
{
    public Vector3 m_pos;
    public Vector3 m_destPos;
    public Vector3 m_startPos;
    public float m_speed;

    Vector3[] m_pixels;
    int[] m_pixelLst;
    Vector3[] m_pixelOffsets;
    float moveTime;
    float moveWorkTime;

    public rmPixeGroup(Vector3 pos, Vector3[] pixels, int[] pixelLst)
    {
        m_pos = pos;
        m_destPos = pos;
        m_startPos = pos;
        m_pixels = pixels;
        m_pixelLst = pixelLst;
        m_pixelOffsets = new Vector3[pixelLst.Length];

        // Every index in pixelLst must be valid in pixels. Pos (10,0,0) with pixel (12,1,0) gives
        // offset (2,1,0), so a later SetPosition((0,5,0)) writes (2,6,0) into the caller's array.
        for (int i = 0; i < pixelLst.Length; i++)
            m_pixelOffsets[i] = pixels[pixelLst[i]] - m_pos;
    }

    public void Update()
    {
        // A zero moveTime means idle, so MoveTo with time 0 never moves the group. With time 2,
        // 0.5 s elapsed gives per 0.25, a quarter of the way. Once elapsed passes time, moveTime
        // is cleared, and later Updates do nothing until the next MoveTo.
        if (moveTime != 0f)
        {
            moveWorkTime += Time.deltaTime;
            if (moveWorkTime > moveTime)
            {
                moveWorkTime = moveTime;
                moveTime = 0f;
            }

            float per = moveWorkTime / moveTime;
            SetPosition(Vector3.Lerp(m_startPos, m_destPos, per));
            Vector3 hop = new Vector3();
            hop.x = rmUtil.QuarticEaseOut(m_startPos.x, m_destPos.x, per);
            hop.y = rmUtil.QuarticEaseOut(m_startPos.y, m_destPos.y, per);
            hop.z = rmUtil.QuarticEaseOut(m_startPos.z, m_destPos.z, per);
        }
    }

    public void SetPosition( Vector3 pos)
    {
        for (int i = 0; i < m_pixelLst.Length; i++)
            m_pixels[m_pixelLst[i]] = pos + m_pixelOffsets[i];

        m_pos = pos;
    }

    public void MoveTo( Vector3 pos, float time)
    {
        m_startPos = m_pos;
        m_destPos = pos;
        moveTime = time;    // Seconds
        moveWorkTime = 0f;
    }
}
