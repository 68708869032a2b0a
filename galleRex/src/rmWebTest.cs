using UnityEngine;

class rmWebTest : MonoBehaviour {
	
  public void Awake()
  {
  }
  
  public void Update()
  {
    // Each press of the Fire1 button sends one request, and the result is thrown away.
    if(Input.GetButtonDown("Fire1"))
    {
      Test();      	
    }
  }

  public rmCommReq Test()
  {
    // The page comes from a setting, RM_WEBTEST_URL, whose default is the studio's page.
    string strURL = System.Environment.GetEnvironmentVariable("RM_WEBTEST_URL") ?? "http://www.studio.example/index.html";

    rmCommReqGet theReq = rmSingleton<rmCommManager>.Get().CreateUnityGetObj();
    // Only the URL is supplied; the remaining arguments are null or false.
    theReq.Init(strURL, null, false, null, false);
    theReq.DoAction();

    return theReq;
  }
}
