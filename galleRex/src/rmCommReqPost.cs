/*
 * Sends an HTTP POST through Unity's WWW with the request headers and a UTF-8 body, then reports
 * the outcome as events. DoActionUnity runs as a coroutine that marks the request not done at
 * entry and done only after the response is handled. On success it saves cookies and fires the
 * request's own event with the response text; on error it fires a CommError event with the URL.
 */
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

    Hashtable hHeaders = new Hashtable();
    GetHeaders( hHeaders );

    // As with a get, the session id goes in the query string; the fields are the posted body.
    string final_uri = m_strUrl;
    if( !string.IsNullOrEmpty( rmSingleton<rmCommManager>.Get().m_strSessionId ) ) {
      final_uri += "?sessionid=" + rmSingleton<rmCommManager>.Get().m_strSessionId;
    }

    WWW www = new WWW( final_uri, System.Text.Encoding.UTF8.GetBytes( GetPostDataAsString() ), hHeaders );

    // Yielding the WWW suspends the coroutine until the request finishes, so text and error are
    // final below.
    yield return www;

    m_result = www.text;
    m_error = www.error;

    if( string.IsNullOrEmpty( m_error ) ) {
      HandleSaveCookies( www.responseHeaders );
      if( m_event != null ) {
        m_event.SetResponseData( m_result );
        rmSingleton<rmEventManager>.Get().CreateEvent( m_event );
      }
    }
    else {
      // Without an attached event, the error is reported against rmEventId.None.
      rmEventId srcEventId = ( m_event != null ) ? m_event.GetId() : rmEventId.None;
      rmSingleton<rmEventManager>.Get().CreateEvent( new rmEventComm( rmEventId.CommError, srcEventId, final_uri ) );
    }

    // The callback gets null on any error.
    if( m_callback != null ) {
      m_callback( string.IsNullOrEmpty( m_error ) ? m_result : null );
    }

    SetDone( true );
	}

}
