/*
 * Tests the rm* UI widgets, the scene tree, the screen fades and the offline file tools, all
 * driven through EngineLoop frames. The constructor resets the engine loop, creates a fresh
 * temporary folder and sets a 640x960 native size, and Dispose deletes that folder again. UI tests
 * build a scene through SceneHost, place widgets and feed taps or button clicks. They then run
 * frames and check callbacks, positions and the lines EngineLoop recorded for the last frame. Tool
 * tests create internal tool types by reflection, call their Process method on folders built by
 * Folder, and compare the files those tools write.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The UI widgets, the screen fades and the offline tools of the rm* library.
public class UiToolsTests : IDisposable
{
	// Runs a scene the way the game's states do: updated in Update, drawn in OnGUI.
	public class SceneHost : MonoBehaviour
	{
		/// <summary>
		/// The scene is created with the host, so anything parented to it is updated and drawn
		/// whenever EngineLoop runs the host's Update and OnGUI.
		/// </summary>
		public rmUiScene m_scene = new rmUiScene();
		public void Update() { m_scene.Update(Time.deltaTime); }
		public void OnGUI() { m_scene.Render(); }
	}

	/// <summary>
	/// The unique name keeps each test's files apart, and the trailing slash lets paths be built by
	/// plain string concatenation, as Folder does.
	/// </summary>
	readonly string m_dir = Path.Combine(Path.GetTempPath(), "h13-" + Guid.NewGuid().ToString("N")) + "/";

	public UiToolsTests()
	{
		// Reset comes first so that frames, taps and drawn lines left by an earlier test cannot
		// leak into this one.
		EngineLoop.Reset();
		Directory.CreateDirectory(m_dir);
		EngineLoop.PrefsFolder = m_dir;
		// The expected draw rectangles, such as the full-screen 0,0,640,960 fade, rest on this
		// native size.
		rmUi.SetNative(640, 960, rmUi.ScreenMajorDimension.D_WIDTH);
		rmUi.CalcScreenScales();
		// The phone path: a touch moves the pointer before it presses.
		Application.platform = RuntimePlatform.Android;
	}

	public void Dispose()
	{
		// The platform is static state that the constructor changed, so it is put back for
		// whatever runs next.
		Application.platform = RuntimePlatform.LinuxPlayer;
		Directory.Delete(m_dir, true);
	}

	static rmUiScene Scene()
	{
		// Each call adds a new host object, so every call yields a separate scene.
		return new GameObject("ui").AddComponent<SceneHost>().m_scene;
	}

	static bool Drawn(string line)
	{
		// This is a whole-line match against the last frame's drawn lines, so position and size
		// must agree exactly.
		return EngineLoop.LastFrame().Contains(line);
	}

	// Taps game x,y (y down), given to the stand-in as screen pixels with y up, once the scene
	// has placed its objects.
	static void Tap(float x, float y)
	{
		EngineLoop.RunFrame();
		// The y axis is flipped: game y 510 becomes screen y 450.
		EngineLoop.Tap(x, 960 - y);
		EngineLoop.RunFor(0.1f);
	}

	[Fact]
	public void CheckboxStyledButtonAndSliderCallBackOnInput()
	{
		rmUiScene scene = Scene();
		int clicks = 0;
		// The three callbacks add 1, 10 and 100, so a total of 111 shows that each one fired
		// exactly once.
		rmUiCheckbox box = new rmUiCheckbox("Sound", 100, 30, false, b => clicks++);
		box.SetParent(scene);
		GUIStyle style = new GUIStyle();
		style.normal.background = new Texture2D(64, 32) { name = "btn" };
		rmUiButtonStyle button = new rmUiButtonStyle(style, b => clicks += 10);
		button.SetPosition(200, 300);
		button.SetParent(scene);
		EngineLoop.ClickButton("Sound");
		EngineLoop.RunFor(0.1f);
		Assert.True(box.GetValue());
		// The styled button has no caption, so it is clicked by an empty label.
		EngineLoop.ClickButton("");
		EngineLoop.RunFrame();
		Assert.Equal(11, clicks);
		// The 64x32 size comes from the style's background texture.
		Assert.True(Drawn("texture btn @200,300,64,32"));
		rmUiHorizontalSlider slider = new rmUiHorizontalSlider("Vol", 200, 20, 0f, 0f, 1f, b => clicks += 100);
		slider.SetPosition(0, 500);
		slider.SetParent(scene);
		// The slider starts at x 0 and is 200 wide over the range 0..1, so a tap at x 150 gives
		// 150/200 = 0.75.
		Tap(150, 510);
		Assert.Equal(0.75f, slider.GetValue(), 2);
		Assert.Equal(111, clicks);
	}

	/// <summary>
	/// The panel covers x 100..200 and y 100..150, so 120,120 lands inside it and 300,120 misses.
	/// </summary>
	[Theory]
	[InlineData(120, 120, 1)]
	[InlineData(300, 120, 0)]
	public void ClickablePanelCallsBackOnlyWhenTapped(float x, float y, int expected)
	{
		int clicks = 0;
		rmUiClickablePanel panel = new rmUiClickablePanel(100, 50, Color.red, p => clicks++);
		panel.SetPosition(100, 100);
		panel.SetParent(Scene());
		Tap(x, y);
		Assert.Equal(expected, clicks);
	}

	[Fact]
	public void LinkOpensItsUrlOnTap()
	{
		rmUiLink link = new rmUiLink("Site", "http://example.test/", 100, 30);
		link.SetPosition(50, 50);
		link.SetParent(Scene());
		StringWriter log = new StringWriter();
		TextWriter saved = Console.Out;
		// Console output is captured to read the OpenURL line, and the finally block restores it
		// even if the tap throws.
		Console.SetOut(log);
		try { Tap(60, 60); }
		finally { Console.SetOut(saved); }
		Assert.Contains("OpenURL http://example.test/", log.ToString());
		Assert.True(Drawn("label Site @50,50,100,30"));
	}

	[Fact]
	public void SlidingPanelSlidesOutAndHomeOnTap()
	{
		int arrived = 0;
		// A horizontal slide of 200 takes the panel from home x 100 out to x 300.
		rmUiSlidingPanel panel = new rmUiSlidingPanel(50, 50, Color.blue, 200, rmUiSlidingPanel.SlideDirection.Horizontal);
		panel.SetHomePosition(new Vector2(100, 100));
		panel.SetArrivedDelegate(p => arrived++);
		// Placed in a holder 50 down, so world and local positions differ.
		rmUiObject holder = new rmUiObject();
		holder.SetPosition(0, 50);
		holder.SetParent(Scene());
		panel.SetParent(holder);
		// The holder's offset puts the panel at world y 150, so y 160 hits it. After it slides
		// out, x 310 hits it again.
		Tap(110, 160);
		EngineLoop.RunFor(1);
		Assert.Equal(300, panel.GetPosX());
		Assert.True(panel.IsExtent());
		Tap(310, 160);
		EngineLoop.RunFor(1);
		Assert.True(panel.IsHome());
		// Arriving at the extent and arriving back home each count once.
		Assert.Equal(2, arrived);
	}

	[Fact]
	public void WindowDrawsItsChildrenInsideAndTheyAnswerClicks()
	{
		int clicks = 0;
		rmUiScene scene = Scene();
		rmUiWindow window = new rmUiWindow(300, 200, "Options");
		window.SetPosition(100, 100);
		window.SetParent(scene);
		rmUiButton ok = new rmUiButton("Ok", 80, 30, b => clicks++);
		ok.SetPosition(10, 40);
		ok.SetParent(window);
		// What follows the window in its scene keeps its own place.
		rmUiLine line = new rmUiLine(200, 2, Color.white);
		line.SetPosition(0, 460);
		line.SetParent(scene);
		EngineLoop.ClickButton("Ok");
		EngineLoop.RunFrame();
		Assert.True(Drawn("window Options @100,100,300,200"));
		// The button's local 10,40 is offset by the window's 100,100.
		Assert.True(Drawn("button Ok @110,140,80,30"));
		Assert.True(Drawn("texture  @0,460,200,2"));
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void LabelPanelAndLineDraw()
	{
		rmUiScene scene = Scene();
		rmUiPanel panel = new rmUiPanel(new Texture2D(40, 20) { name = "bg" });
		panel.SetPosition(10, 20);
		panel.SetParent(scene);
		new rmUiLabel("Score", 90, 30).SetParent(panel);
		rmUiLine line = new rmUiLine(200, 2, Color.white);
		line.SetPosition(0, 500);
		line.SetParent(scene);
		EngineLoop.RunFrame();
		Assert.True(Drawn("texture bg @10,20,40,20"));
		// The label has no position of its own, so it draws at its parent panel's 10,20.
		Assert.True(Drawn("label Score @10,20,90,30"));
		Assert.True(Drawn("texture  @0,500,200,2"));
	}

	[Fact]
	public void ConsoleShowsItsLinesOnceActive()
	{
		GameObject go = new GameObject("console");
		go.AddComponent<rmConsole>();
		rmConsole.Get().Print("hello ");
		rmConsole.Get().Print("world");
		go.SetActive(true);
		EngineLoop.RunFrame();
		// The window fills the bottom 100 pixels of the 960-high screen, and the two Print calls
		// join into one label line.
		Assert.True(Drawn("window Console @0,860,640,100"));
		Assert.Contains(EngineLoop.LastFrame(), l => l.StartsWith("label hello world @0,860"));
	}

	[Fact]
	public void SwipeScrollsAlongTheDrag()
	{
		rmUiPanel list = new rmUiPanel(100, 100, Color.green);
		list.SetMover(new rmUIObjectMoverSwipe(1, -1000, 1000));
		list.SetParent(Scene());
		// Two fingers: the first goes down at y 460, the last one lifted is at 660.
		EngineLoop.Tap(100, 500);
		EngineLoop.RunFrame();
		EngineLoop.Tap(100, 300);
		EngineLoop.RunFor(0.5f);
		// Only the direction is checked: the list must have moved down past y 200.
		Assert.True(list.GetPosY() > 200);
	}

	// Deleting a node hands every unbound child to its parent, in an update or in a render pass.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void DeletedNodeKeepsAllItsChildren(bool render)
	{
		// This scene has no host, so it runs only through the explicit Update or Render calls
		// below.
		rmUiScene scene = new rmUiScene();
		rmUiObject parent = new rmUiObject(), node = new rmUiObject(), bound = new rmUiObject();
		rmUiObject[] kids = { new rmUiObject(), new rmUiObject(), new rmUiObject() };
		parent.SetParent(scene);
		node.SetParent(parent);
		foreach (rmUiObject k in kids)
			k.SetParent(node);
		// Passing true binds this child to the node, and the assertions expect it to be deleted
		// with the node rather than handed on.
		bound.SetParent(node, true);
		// Moved to the front, it stays bound.
		bound.SetToFirstChild();
		node.DeleteMe();
		if (render)
			scene.Render();
		else
			scene.Update(0.1f);
		Assert.Same(kids[0], parent.GetChild());
		Assert.Same(kids[1], kids[0].GetSibling());
		Assert.Same(kids[2], kids[1].GetSibling());
		Assert.Null(kids[2].GetSibling());
		// The moved children sit one level below parent, just as node did.
		Assert.All(kids, k => Assert.Equal(2, k.GetDepth()));
		Assert.True(bound.IsDeleteMe());
	}

	[Theory]
	[InlineData(true, false, 5, 430)]
	[InlineData(false, true, 220, 7)]
	public void CenterMeOnScreenCentersTheAxisAsked(bool v, bool h, float x, float y)
	{
		rmUiSurface s = new rmUiSurface(200, 100);
		s.SetPosition(5, 7);
		s.CenterMeOnScreen(v, h);
		Assert.Equal(x, s.GetPosX());
		Assert.Equal(y, s.GetPosY());
	}

	[Fact]
	public void FadesAndPanelDrawWithTheGameManagersTexture()
	{
		// Awake starts the systems, so the texture is set while the object is inactive.
		GameObject go = new GameObject("game");
		go.SetActive(false);
		go.AddComponent<rmGameManagerBase>().m_fadeTexture = new Texture2D(4, 4) { name = "fade" };
		go.SetActive(true);
		rmScreenEffectManager fx = rmScreenEffectManager.Get();
		EngineLoop.RunFrame();
		// The screen starts covered by the fade texture.
		Assert.True(Drawn("texture fade @0,0,640,960"));
		fx.FadeUp(0.5f);
		EngineLoop.RunFor(1);
		// Running 1 second outlasts the 0.5 second fade, so the fade has finished and no longer
		// draws.
		Assert.False(fx.Isfading());
		Assert.DoesNotContain(EngineLoop.LastFrame(), l => l.StartsWith("texture fade"));
		// A clear panel faded up to half.
		rmScreenPanel panel = rmObj.New<rmScreenPanel>();
		// The assertion below shows this panel drawing at 0,640 with a size of 640x50.
		panel.Init(0, 640, 640, 50, 0);
		panel.FadeUp(0.5f, 0.5f);
		// Fading down brings the full-screen texture back on top of the panel.
		fx.FadeDown(0.5f);
		EngineLoop.RunFor(1);
		Assert.True(Drawn("texture fade @0,0,640,960"));
		Assert.True(Drawn("texture fade @0,640,640,50"));
	}

	// The offline tools are internal to the library.
	static object Tool(string type, params object[] args)
	{
		// The tool type is looked up by name in the assembly that holds rmConsole.
		return Activator.CreateInstance(typeof(rmConsole).Assembly.GetType(type), args);
	}

	static void Run(string type, params object[] args)
	{
		object tool = Tool(type, args);
		// Process is called with no arguments, after the constructor has taken the folders.
		tool.GetType().GetMethod("Process").Invoke(tool, null);
	}

	string Folder(string name, params string[] files)
	{
		string dir = m_dir + name + "/";
		foreach (string f in files)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(dir + f));
			// Each file holds its own name, so a test can tell which folder's copy reached the
			// destination.
			File.WriteAllText(dir + f, f);
		}
		// This still creates the folder when no files are given.
		Directory.CreateDirectory(dir);
		return dir;
	}

	[Fact]
	public void FileTrimmerStripsRmSourcesAndCopiesTheRest()
	{
		string src = Folder("src", "notes.txt"), dst = Folder("dst");
		File.WriteAllLines(src + "rmA.cs", new[] {
			"// note", "/*", " block", "*/", "/* one-line note */", "class A", "{", "/* c */ int c;", "", "\tDebug.Log(\"x\");",
			"\trmUtil.Assert(true);", "\tint a; // tail", "\tint /* in */b;", "}" });
		Run("rmFileTrimmer", src, dst, Tool("rmSourceParser"));
		string[] lines = File.ReadAllLines(dst + "rmA.cs");
		// Index 1 of the output holds a header comment naming the source file.
		Assert.Equal("// rmA.cs", lines[1]);
		// After the header lines come the kept lines. Whole-line comments, blank lines and the
		// Debug.Log and rmUtil.Assert calls are gone, inline comments are cut out, and a trailing
		// comment leaves its space behind.
		Assert.Equal(new[] { "class A", "{", " int c;", "\tint a; ", "\tint b;", "}" }, lines.Skip(12));
		// A file without the rm prefix is copied unchanged.
		Assert.Equal("notes.txt", File.ReadAllText(dst + "notes.txt"));
	}

	[Fact]
	public void AssetCountTagsTheUsedAssetsTheEditorLogNames()
	{
		string src = Folder("p", "Assets/a.png", "Assets/b.png", "Assets/Work/c.png");
		string saved = Directory.GetCurrentDirectory();
		// The log path is relative, so the current directory is switched to the temporary folder,
		// and the finally block restores it.
		Directory.SetCurrentDirectory(m_dir);
		try
		{
			File.WriteAllLines("W:\\Editor.log", new[] { "Used Assets, sorted by size:", " 1 kb 50% Assets/a.png", "", "Assets/b.png" });
			Run("rmToolAssetCount", src, m_dir);
		}
		finally { Directory.SetCurrentDirectory(saved); }
		string[] lines = File.ReadAllLines(m_dir + "FileList.txt").Where(l => l != "").ToArray();
		// Only a.png is listed under the used heading and gets the ** mark, so b.png is listed for
		// deletion. The c.png under Work is not counted.
		Assert.Equal(new[] { "Count 2", "**Assets/a.png", "Assets/b.png", "Used Count 1", "Assets/a.png", "Del Count 1", "del Assets/b.png /Y" }, lines);
	}

	[Fact]
	public void FillCompareCopiesBsPairsAndFilesOnlyInA()
	{
		// same.txt and SAME.txt pair up despite their case, and the destination keeps B's copy.
		string a = Folder("a", "same.txt", "onlyA.txt"), b = Folder("b", "SAME.txt", "onlyB.txt"), dst = Folder("dst");
		Run("rmToolFillCompare", a, b, dst);
		Assert.Equal("SAME.txt", File.ReadAllText(dst + "SAME.txt"));
		Assert.True(File.Exists(dst + "onlyA.txt"));
		Assert.False(File.Exists(dst + "onlyB.txt"));
		string[] lines = File.ReadAllLines(dst + "FileList.txt").Where(l => l != "").ToArray();
		Assert.Equal(new[] { "Count 1", b + "SAME.txt", "Missing from B files 1", a + "onlyA.txt", "Missing from A 1", b + "onlyB.txt" }, lines);
	}

	[Fact]
	public void FileDateCopiesTheOtherFoldersTimes()
	{
		string one = Folder("one", "sub/f.txt", "g.txt"), two = Folder("two", "sub/f.txt");
		DateTime old = new DateTime(2001, 2, 3, 4, 5, 6);
		// Only f.txt has a match in the other folder, so g.txt keeps its own time.
		File.SetLastWriteTime(two + "sub/f.txt", old);
		DateTime g = File.GetLastWriteTime(one + "g.txt");
		Run("rmToolFileDate", one, two);
		Assert.Equal(old, File.GetLastWriteTime(one + "sub/f.txt"));
		Assert.Equal(g, File.GetLastWriteTime(one + "g.txt"));
	}

	[Fact]
	public void VoFileRenameCopiesUnderTheTidiedPrefixedName()
	{
		string src = Folder("vo", "Hello, there - 1.wav"), dst = Folder("out");
		Run("rmVoFileRename", src, dst, "vo");
		// The comma is dropped, each run of spaces and dashes becomes one underscore, and the vo_
		// prefix is added.
		Assert.Equal(new[] { "vo_Hello_there_1.wav" }, Directory.GetFiles(dst).Select(Path.GetFileName));
	}

	[Fact]
	public void AssemblyGetterListsTypesMembersAndAttributes()
	{
		string src = Folder("dll");
		File.Copy(typeof(rmConsole).Assembly.Location, src + "Ubercom.dll");
		new rmAsssemblyGetter().Process(src, m_dir + "out.txt");
		string[] lines = File.ReadAllLines(m_dir + "out.txt");
		// The search for Log starts at the rmConsole type line, so a Log method in another type
		// cannot match. The attribute is expected two lines below it.
		int log = Array.IndexOf(lines, "        Method: Void Log(System.String)", Array.IndexOf(lines, "    Type: rmConsole"));
		Assert.StartsWith("Assembly: Ubercom", lines[0]);
		Assert.Equal("                System.Diagnostics.ConditionalAttribute", lines[log + 2]);
	}
}
