/// <summary>
/// rmObj flag bits by their actor meaning: new objects start enabled and visible.
/// </summary>
public static class rmActorFlags
{
	public const int Visible = rmObj.rmOBJ_FLAG_RENDER;
}
