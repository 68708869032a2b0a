/*
 * Runs a menu state that slides in an Ok button, which pops back to the previous state, and
 * redraws fixed LED board text and stats each frame. In OnGUI it offers a master volume slider, a
 * mouse position readout and a test button that sends a randomized, encrypted JSON score to the
 * rank service and logs the reply.
 */
using UnityEngine;

using fastJSON;


public class rmIxlaTecStateOptions : rmIxlaTecState
{
    public override rmIxlaTecState.Id GetId()
    {
        return rmIxlaTecState.Id.LetsPlay;
    }

    private float m_floatTextTimer;

    private rmUiButton m_buttonStart;

    bool m_firstUpdate = true;

    private void ButtonOkCallback(rmUiButton but)
    {
        m_game.PopState();
    }

    public override void Open()
    {
        int w = 400;
        int h = 60;

        // The button's top sits 80 pixels above the bottom of the screen: its height of 60 plus a
        // margin of 20.
        float bottom = h + 20;
        // variable height
        float y = rmUi.GetScreenHeight() - bottom;
        float time = 0.5f; // seconds

        float left = (rmUi.GetScreenWidth() - w)/2;
        
        // BUTTON start
        m_buttonStart = new rmUiButton("Ok", w, h, ButtonOkCallback);
        m_buttonStart.SetParent(m_scene);
        // The button starts one button width off the left edge and lerps to the centered x over
        // 0.5 seconds; for example, on a 1280-wide screen it ends at x=440.
        m_buttonStart.SetPosition(-w, y);
        m_buttonStart.SetMover(new rmUiObjectMoverLerp(new Vector2(left, y), m_buttonStart.m_localPos, time));

        m_game.m_displays.SetActive(true);
        m_game.m_ledMainBoard.SetBlendMode(rmUiLedDisplay.BlendMode.Fade, 3.3333333f);// 0.3 seconds
        m_game.m_ledMainBoard.BlitText(1,70, "GAME\nOVER", m_game.m_fontBig, 1, 1, 14, 1);
        m_game.m_displaysMenu.SetActive(false);
    }

    public override void Close()
    {
    }

    public override void Update ()
    {
        if (m_scene != null)
        {
            m_scene.Update(Time.deltaTime);
        }
        m_floatTextTimer += Time.deltaTime;
        // Once 5 seconds have accumulated, one float text is spawned and the timer restarts from
        // zero.
        if (m_floatTextTimer >= 5.0f)
        {
            m_floatTextTimer = 0;
            rmFloatText t = rmObj.New<rmFloatText>();
            t.Print("JORDAN");
            t.transform.position = new Vector3(40,90);
        }

        // Blend mode is reset to Decal every frame so that the later blits overwrite rather than
        // fade; the one-time block below switches to Fade only around its own text.
        m_game.m_ledMainBoard.SetBlendMode(rmUiLedDisplay.BlendMode.Decal, 0.0f);
        
        if (m_firstUpdate)
        {
            m_firstUpdate = false;
             m_game.m_ledMainBoard.SetBlendMode(rmUiLedDisplay.BlendMode.Fade, 0.4f);
             m_game.m_ledMainBoard.BlitText(3,10, "GAME\nOVER", m_game.m_fontBig, 1, -5, 14, 1);
            m_game.m_ledMainBoard.SetBlendMode(rmUiLedDisplay.BlendMode.Decal, 0.0f);
           
        }


        m_game.m_ledInputBoard.BlitText(1,1,  "00000000", null, 1, 1, 0, 1); 

        m_game.m_ledMainBoard.BlitText(5, 80, "HITS      %100", m_game.m_fontTiny, 0, 1, 4, 1);
        m_game.m_ledMainBoard.BlitText(5, 86, "ACCURACY  %100", m_game.m_fontTiny, 0, 1, 4, 1);

        skullx = Mathf.Sin(Time.time);
    }

    float skullx;

    public override void OnGUI()
    {
        rmUi.SetViewMatrix();

        // The slider writes straight into the shared master volume, within the range 0 to 1.
        rmIxlaTecOptions.m_volumeMaster = GUI.HorizontalSlider(new Rect(100,200,540,100), rmIxlaTecOptions.m_volumeMaster, 0.0f, 1.0f);

        Vector2 mPos = rmUi.ScreenToGame(new Vector2(Input.mousePosition.x,Input.mousePosition.y));
        string mousePos = "MP::" + mPos;
        rmUi.BlitText(50,700, 1, mousePos, 1, 1, 0);

        if (m_scene != null)
        {
            m_scene.Render();
        }
        
        if (GUI.Button(new Rect(0,50,100,50), "test"))
        {
            Test();
        }
        
        rmIxlaTecGameStats.m_score = 1;
        RenderScore(rmLevelMode.Story);

    }


    public void TestCallback(string result)
    {
        Debug.LogError("RESULT\n" + result);
    }

     void Test()
    {
        ScoreInfo info = new ScoreInfo();
        info.id = SystemInfo.deviceUniqueIdentifier;
        info.gametype = "story";
        info.acc = (int) rmUtil.RandRange(0, 100);
        info.hits = (int) rmUtil.RandRange(0, 100);
        info.score = (int) rmUtil.RandRange(0, 50000);
        info.seconds = 120.45f;
        info.rounds = 5;

        JSONParameters p = new JSONParameters();

        p.SerializeNullValues = true;
        p.KVStyleStringDictionary = true;
        // With extensions off, fastJSON emits no type metadata, so the payload holds only field
        // names and values; null values are still written.
        p.UseExtensions = false;
        
        string js = JSON.Instance.ToJSON(info, p);
        // The JSON is encrypted before it is handed to the comm manager, and the reply arrives
        // through TestCallback.
        js = rmUtil.EnCrypt(js,"ENCRYPTION_KEY_PLACEHOLDER");
        
        m_game.GetCommManager().GetRank(js, TestCallback);
    }

    private struct ScoreInfo
    {
        public string id;
        public string gametype;
        public int acc;
        public int hits;
        public int score;
        public float seconds;
        public int rounds;
    }
}
