// Makes ENABLE_FLAG and VISIBLE_FLAG readable unqualified, as StoryPanel.cs uses them.
global using static rmActorFlags;

/// <summary>
/// rmObj flag bits by their actor meaning: new objects start enabled and visible.
/// </summary>
public static class rmActorFlags
{
	public const int Visible = rmObj.rmOBJ_FLAG_RENDER;
	public const int VISIBLE_FLAG = Visible;
	public const int ENABLE_FLAG = rmObj.rmOBJ_FLAG_UPDATE;
}
