/// <summary>
/// Frame numbers in the tiny font of the images drawn as switches: frame = character - 33, so the
/// switch up is the '0' glyph and the switch down the '1' glyph.
/// </summary>
public class rmIxlaTecCharSpriteSet
{
	public enum Type
	{
		majorSwitchUp = '0' - 33,
		majorSwitchDown = '1' - 33,
	}
}
