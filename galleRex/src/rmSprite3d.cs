/// <summary>
/// A sprite set up from its fields: Init loads m_animName, shows m_startFrame and plays on from
/// it at m_frameRate.
/// </summary>
public class rmSprite3d : rmSprite
{
	public string m_animName;
	public float m_frameRate;
	public int m_startFrame;

	public void Init()
	{
		LoadAnim(m_animName);
		SetCurrentAnimFrame((uint)m_startFrame);
		// A rate of 0 keeps the start frame still.
		if (m_frameRate > 0.0f)
		{
			SetAnimFrameRate(m_frameRate);
			PlayAnim(0, true, true);
		}
	}
}
