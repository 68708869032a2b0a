/*
 * Floating text drawn onto the main LED board. It lives for 1.8 seconds, fading to alpha 0 over
 * 1.2, and moves by 20 units of y per second. Each Update draws it with its own colour and current
 * alpha, then destroys the object once the base class marks it for deletion.
 */
using UnityEngine;

public class rmFloatText : rmText2d
{
    Color m_colour = Color.white;
    rmUiLedDisplay m_disp;
    rmSpriteAnim m_font;

    public override void Awake()
	{
		base.Awake();

        SetTimeToLive(1.8f);
        SetDestAlpha(0, 1.2f);
        SetFlag(rmOBJ_FLAG_UPDATE);
        m_charPerSecondTime = 0;

        m_disp = rmIxlaTecGame.Get().m_ledMainBoard;
        m_font =  rmIxlaTecGame.Get().m_fontSmall;
	}

    public void SetColor(Color c)
    {
        m_colour = c;
    }

    public void CenterX()
    {
        int textWidth = (int)m_disp.TextWidth(m_text, m_font);
        // Centers by pixel width, e.g. a 20-pixel text on a 64-pixel board gets left 22.
        int left = (m_disp.m_pixWidth - textWidth)/2;

        transform.position = new Vector3(left, transform.position.y, transform.position.z);
    }

    public override void Update()
    {
        // move up
        transform.position -= new Vector3(0, 20 * Time.deltaTime, 0);

        base.Update();

        if (IsDeleteMe())
        {
            GameObject.Destroy(gameObject);
        }
        else
        {
            m_disp.SetBlendMode(rmUiLedDisplay.BlendMode.Alpha);
            m_disp.SetColor(m_colour);
            m_disp.BlitText(transform.position.x, transform.position.y, m_text, m_font, 1, 1, 0, m_alpha);
            // Restores Decal so later draws to the shared board are not alpha blended.
            m_disp.SetBlendMode(rmUiLedDisplay.BlendMode.Decal);
        }
    }
    
    public override void OnGUI()
    {
    }
}
