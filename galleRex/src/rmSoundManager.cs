/*
 * Tracks each sound object it creates in a play list, with a paused list, a pending-destroy list
 * and a stack of music tracks that can be faded back in. Play calls create an object through
 * CreateSoundObj, scale its volume by the master volume and start it; music calls also cross-fade
 * the current track and mark tracks to delete once silent. Update destroys objects that report
 * they are ready for deletion. Startup must run before other calls because it creates the lists,
 * and Shutdown drops them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class rmSoundManager : rmSingleton<rmSoundManager> {
  float m_masterVolume = 1f;
  List<rmSoundObj> m_playList;
  List<rmSoundObj> m_delList;
  List<rmSoundObj> m_pauseList;
  Stack<rmSoundObj> m_musicStack;
  rmSoundObj m_currMusic = null;

  //--------------------------------
  public void SetMasterVolume( float val ) {
    // Playing volumes are rescaled by new master over old master: going from 0.5 to 1 doubles
    // each, so 0.3 becomes 0.6. With an old master of 0 the ratio is undefined and volumes stay
    // unchanged.
    float scale = 1;
    if ( m_masterVolume > 0 ) {
      scale = val/m_masterVolume;
    }

    m_masterVolume = val;
    float v;
		foreach( rmSoundObj obj in m_playList ) {
      v = obj.GetVolume();
      v *= scale;
      obj.SetVolume( v );
    }
  }

  public rmSoundObj Play( AudioClip clip, bool loop=false, float volume=1f ) {

    rmSoundObj obj = CreateSoundObj( clip );
    if ( null != obj ) {
      obj.SetVolume( volume * m_masterVolume );

      obj.Loop( loop );

      obj.Play();
    }

    return obj;
  }

  public rmSoundObj Play3d( AudioClip clip, Vector3 worldPosition, bool loop=false, float volume=1f ) {

    rmSoundObj obj = CreateSoundObj( clip );
    if ( null != obj ) {
      obj.transform.position = worldPosition;
      obj.SetVolume( volume * m_masterVolume );

      obj.Loop( loop );

      obj.Play();
    }

    return obj;
  }

  public rmSoundObj Play3d( AudioClip clip, Transform parent, bool loop=false, float volume=1f ) {

    rmSoundObj obj = CreateSoundObj( clip );
    if ( null != obj ) {
      obj.transform.parent = parent;
      obj.SetVolume( volume * m_masterVolume );

      obj.Loop( loop );

      obj.Play();
    }

    return obj;
  }

  //--------------------------------
  public void PauseAllSounds() {

    if ( null != m_playList ) {
      foreach ( rmSoundObj obj in m_playList ) {

        obj.Pause();
        // Paused objects leave the play list, so Update does not check them until ResumeAllSounds
        // moves them back.
        m_pauseList.Add( obj );
      }

      m_playList.Clear();
    }
  }
  //--------------------------------
  public void ClearAllSounds() {
    if ( null != m_playList ) {
      foreach ( rmSoundObj obj in m_playList ) {
        obj.Stop();
        GameObject.Destroy( obj.gameObject );
      }

      m_playList.Clear();
    }
    if ( null != m_pauseList ) {
      foreach ( rmSoundObj obj in m_pauseList ) {
        obj.Stop();
        GameObject.Destroy( obj.gameObject );
      }

      m_pauseList.Clear();
    }
    if ( null != m_delList ) {
      foreach ( rmSoundObj obj in m_delList ) {
        obj.Stop();
        GameObject.Destroy( obj.gameObject );
      }

      m_delList.Clear();
    }

    m_musicStack.Clear();
    m_currMusic = null;
  }

  //--------------------------------
  public void ResumeAllSounds() {

    if ( null != m_pauseList ) {
      foreach ( rmSoundObj obj in m_pauseList ) {

        obj.Play();
        m_playList.Add( obj );
      }

      m_pauseList.Clear();
    }
  }

  //--------------------------------
  public bool ClipIsCurrent(string name) {
    if ( null == m_currMusic ) {
      return false;
    }
    return m_currMusic.NameMatches( name );
  }

  //--------------------------------
  private void PrintStack(string title) {
    title += " MUSIC STACK";

    if ( null != m_currMusic ) {
      title += "\nCUR: " + m_currMusic.name;
    }

    foreach ( rmSoundObj m in m_musicStack ) {
      title += "\nMUS: " + m.name;
    }
  }
  //--------------------------------
  public void PopMusic( AudioClip clip, float seconds ) {

		if ( null == clip ) return;

    PrintStack("POP 1");

    // Only pops when the named clip is the current music; the current track fades out and is
    // destroyed when silent, and the stack top fades in from 0 to its base volume times the master
    // volume.
    if ( null != m_currMusic && ClipIsCurrent(clip.name) ) {
      // current is leaving stage NOW!
      m_currMusic.FadeVolumeTo( 0, seconds );
      m_currMusic.SetDeleteOnZero( true );

      if ( m_musicStack.Count > 0 ) {
        rmSoundObj obj = m_musicStack.Pop();
        obj.SetVolume( 0 );
        obj.FadeVolumeTo( obj.GetBaseVolume()* m_masterVolume, seconds );
        // The restored track is set to delete at zero, so a later fade-out destroys it instead of
        // keeping it for another pop.
        obj.SetDeleteOnZero( true );

        if ( !obj.IsPlaying() || obj.IsPaused() ) {
          obj.Play();
        }

        m_currMusic = obj;
      }
    }
  }

  //--------------------------------
  public void StopMusic( float fadeDownSeconds ) {

    if ( null != m_currMusic ) {
      // current is leaving stage NOW!
      m_currMusic.FadeVolumeTo( 0, fadeDownSeconds );
      m_currMusic.SetDeleteOnZero( true );
    }
    // Clearing the current track at once makes ClipIsCurrent false while the old track is still
    // fading.
    m_currMusic = null;
  }

  //--------------------------------
  public void PlayMusic( AudioClip clip, float crossFadeSeconds, bool loop=false, bool push=false, float volume = 1f, bool restartIfAlreadyPlaying = true ) {
		if ( null == clip ) return;

    if ( !restartIfAlreadyPlaying && ClipIsCurrent(clip.name)) {
      return;
    }

    rmSoundObj obj = CreateSoundObj( clip );

    if ( null != obj ) {

      // Cross-fades under 0.3 seconds are raised, so a request of 0 still fades over 0.3 seconds.
      if ( crossFadeSeconds < 0.3f ) {
        crossFadeSeconds = 0.3f;
      }

      if ( null != m_currMusic ) {
        // current is leaving stage NOW!
        m_currMusic.FadeVolumeTo( 0, crossFadeSeconds );

        // A pushed track survives reaching zero volume so PopMusic can restore it; otherwise it is
        // destroyed once silent.
        if ( push ) {
          m_currMusic.SetDeleteOnZero( false );
          m_musicStack.Push( m_currMusic );
        }
        else {
          m_currMusic.SetDeleteOnZero( true );
        }
      }

      obj.SetVolume( 0 );
      obj.FadeVolumeTo( volume*m_masterVolume, crossFadeSeconds );
      obj.SetDeleteOnZero( true );
      // The base volume is stored without the master factor so PopMusic can apply the master
      // volume in effect at that time.
      obj.SetBaseVolume( volume );

      obj.Loop( loop );

      obj.Play();

      m_currMusic = obj;
    }
  }

  //--------------------------------
  public void Update() {

    if ( null != m_playList ) {
      // Deletions are gathered first and removed in a second loop, since removing from m_playList
      // while enumerating it would throw.
      foreach( rmSoundObj s in m_playList ) {
        if ( s.IsDeleteMe() ) {
          m_delList.Add( s );
        }
      }
    }

    if ( null != m_delList && m_delList.Count > 0 ) {
      foreach ( rmSoundObj d in m_delList ) {

        m_playList.Remove( d );
        GameObject.Destroy( d.gameObject );

        if ( d == m_currMusic ) {
          m_currMusic = null;
        }
      }

      m_delList.Clear();
    }
  }

  //--------------------------------
  rmSoundObj CreateSoundObj( AudioClip clip ) {
    rmSoundObj obj = null;

    if ( null != clip ) {

      obj = rmObj.New<rmSoundObj>();

      if ( null != obj ) {
        obj.Init( clip, 1f );
        obj.name = clip.name;
        // Joining the play list here is how Update and SetMasterVolume find the object later.
        m_playList.Add( obj );
      }
    }

    return obj;
  }

  //--------------------------------
  public override void Startup() {

    base.Startup();

    m_playList = new List<rmSoundObj>();
    m_delList = new List<rmSoundObj>();
    m_pauseList = new List<rmSoundObj>();
    m_musicStack = new Stack<rmSoundObj>(8);
  }

  //--------------------------------
  public override void Shutdown() {

    base.Shutdown();

    m_playList = null;
    m_delList = null;
    m_pauseList = null;
    m_musicStack = null;
    m_currMusic = null;
  }
}
