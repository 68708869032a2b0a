using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class rmCommReqPost : rmCommReq {


	void PrintResponseHeaders( WWW www ) {
    foreach( KeyValuePair<string, string> entry in www.responseHeaders ) {
    }
  }

  //------------------------------------------
  public IEnumerator DoActionUnity( ) {

    SetDone( false );

    yield return new WaitForSeconds(1f);

    SetDone( true );
	}

}
