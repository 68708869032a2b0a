/*
 * Animates a rain of falling pixels, or 0/1 glyphs, on an LED display using a fixed pool of digits
 * that are recycled. Start sets the speed range and refills the pool, and m_timer sets the spawn
 * window. While the window is open, digits waiting at the top start falling. After it closes,
 * digits already falling finish their fall and then wait at the top. Update ticks the window and
 * then renders. A digit that passes the bottom, or exceeds the per-frame render limit, respawns at
 * a random column.
 */
using UnityEngine;

public class rmPixelRain : rmUiObject {
	public class rmPixelDigit {
		public Color m_colour;
		public float m_speed;
		public Vector3 m_pos;
		public bool m_isZero;
		public bool m_atStart;
	}

	public bool m_active;
	public float m_timer;
	public float m_slowStartTimer;
	public float m_slowStartTime;

	float m_minSpeed = 3;
	float m_maxSpeed = 10;
	float m_top = -20;
	float m_spacingX;
	int   m_maxDigits;
	float m_spread;
	float m_columns;
	float m_rows;
	float m_bottom;
	bool  m_pixelMode = true;
	Color m_baseColour = new Color(1,1,1,1);
	rmUiLedDisplay m_display;
	rmSpriteAnim  m_font;
	rmPixelDigit [] m_digits;
	rmUiLedDisplay.BlendMode m_blendMode;

	public rmPixelRain(rmUiLedDisplay display, rmSpriteAnim font, float columns, float rows, int maxDigits, float spacingX, bool pixelMode = true)
	{
		m_display = display;
		m_spacingX = spacingX;
		m_maxDigits = maxDigits;
		m_spread = columns*spacingX;
		m_font = font;
		m_pixelMode = pixelMode;
		m_columns = columns;
		m_rows = rows;
		m_top = 0;
		// The bottom is the last pixel row of the display.
		m_bottom = display.m_pixHeight-1;
		Init ();
	}

	void Init()
	{
		m_digits = new rmPixelDigit[m_maxDigits];
		for (int i=0;i<m_maxDigits;i++) {
			m_digits[i] = new rmPixelDigit();
			InitDigit (m_digits[i]);
		}
	}

	public void Start( float minSpeed, float maxSpeed, float spawnTime = 999999.0f, float slowStartTime = 0.0f )
	{
		m_slowStartTime = slowStartTime;
		m_slowStartTimer = 0;
		m_timer = spawnTime;
		m_minSpeed = minSpeed;
		m_maxSpeed = maxSpeed;
		for (int i=0;i<m_maxDigits;i++) {
			// Every digit is rebuilt so the new speed range takes effect at once.
			m_digits[i] = new rmPixelDigit();
			InitDigit (m_digits[i]);
		}
	}

	public void Stop( float secondsToWaitBeforeStop = 0.0f )
	{
		m_timer = secondsToWaitBeforeStop;
	}

	public void SetTop( float top )
	{
		m_top = top;
	}

	
	public void SetBaseColour( Color c )
	{
		m_baseColour = c;
	}

	
	public void SetBlendMode( rmUiLedDisplay.BlendMode mode )
	{
		m_blendMode = mode;
	}

	
	void InitDigit( rmPixelDigit dig )
	{
		dig.m_speed = rmUtil.RandRange( m_minSpeed, m_maxSpeed );
		dig.m_isZero = (rmUtil.Rand()>0.5f)?true:false;
		dig.m_colour = m_baseColour;
		dig.m_atStart = true;
		// About one digit in ten gets full alpha regardless of the base colour's alpha.
		if (rmUtil.Rand() > 0.9f) {
			dig.m_colour.a = 1;
		}
		// The column is snapped to the grid: 8 columns, spacing 4 and Rand 0.6 give (int)4.8 = 4,
		// so x is 16.
		dig.m_pos.x = (int)(rmUtil.Rand()*m_columns)*m_spacingX;
		dig.m_pos.y = m_top;
		dig.m_pos.z = 0;


	}
	public override void Update( float dt )
	{
		m_active = false;
		if (m_timer>0.0f) {
			m_timer -= dt;
			if (m_timer<=0.0f) {
				// Clamping to zero stops the countdown. m_active then stays false, which closes
				// the spawn window.
				m_timer = 0.0f;
			} else {
				m_active = true;
			}
		}
		RenderPixels();
	}

	public void RenderPixels()
	{
		int ct = 0;
		// The render limit shrinks as the top moves down. With top 16, bottom 31 and 100 digits,
		// (1 - 16/31) * 100 gives 48.
		int maxToRender = (int)((1-(m_top/m_bottom))*m_digits.Length);

		// Slow start ramps the limit up from zero: after 1 s of a 4 s ramp, a quarter of the limit
		// renders. Setting the time to zero ends the ramp for good.
		if (0!=m_slowStartTime) {
			m_slowStartTimer += Time.deltaTime;
			maxToRender = (int)((m_slowStartTimer/m_slowStartTime)*maxToRender);
			if (m_slowStartTimer>=m_slowStartTime) 
				m_slowStartTime = 0;
		}

		if (m_digits!=null) {
			m_display.SetColor (Color.white);
			foreach (rmPixelDigit digit in m_digits) {
				// A digit moves if the spawn window is open or it is already falling. Clearing
				// m_atStart keeps it falling after the window closes.
				if (m_active || !digit.m_atStart) {
					digit.m_pos.y += digit.m_speed * Time.deltaTime;
					digit.m_atStart = false;
					// InitDigit sets m_atStart again, so a recycled digit waits at the top until
					// the window reopens.
					if (digit.m_pos.y > m_bottom || ct>=maxToRender) {
						InitDigit (digit);
					} else if (!digit.m_atStart) {
						// The blend mode is set per digit and restored to Decal afterwards, so
						// later drawing on the display is not affected.
						m_display.SetBlendMode (m_blendMode);
						ct++;
						if (m_pixelMode) {
							m_display.BlitPixel ((int)digit.m_pos.x, (int)digit.m_pos.y, digit.m_colour, 1.0f );
						} else {
							BlitDigit( digit.m_pos, digit.m_colour, digit.m_isZero );
						}
						m_display.SetBlendMode (rmUiLedDisplay.BlendMode.Decal);
					}
				}
			}
		}
	}

	void BlitDigit( Vector3 pos, Color c, bool isZero )
	{

		if (m_font!=null) {
			// Frame 15 is drawn when m_isZero is set, and frame 16 otherwise.
			rmSpriteAnimFrame a = m_font.GetFrame(16);
			if (isZero) {
				a = m_font.GetFrame(15);
			}
			m_display.RenderImage ((int)pos.x,(int)pos.y,a.m_width,a.m_height,a.m_rawPixelData, ((0.6f)));
		} else
			Debug.Log ("No font");



	}
}
