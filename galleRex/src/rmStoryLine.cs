using UnityEngine;


/// <summary>
/// One line of dialogue with a speaker and display time. Each line gets an id from a static
/// counter.
/// </summary>
public class rmStoryLine {

  // -------------------------------------
  // stats line
  // -------------------------------------
  string m_line = null;

  // each line has a unique ID
  static int      s_masterLineId = 0;
  int             m_lineId = -1;

  // -------------------------------------
  // character ident
  // -------------------------------------
  rmStoryManager.CharacterId  m_character = rmStoryManager.CharacterId.None;

  // -------------------------------------
  // the time to live in seconds at this pos
  // -------------------------------------
  float m_timeToLive = 0.5f;

  // -------------------------------------
  // ctor
  // -------------------------------------
  public rmStoryLine( string line, rmStoryManager.CharacterId character, float timeToLive=0.5f ) {

    m_line = line;
    m_character = character;
    m_timeToLive = timeToLive;

    // Ids start at 1 and rise for every line built in the process. The counter is static and has
    // no lock, so lines must be built on one thread.
    m_lineId = s_masterLineId = ++s_masterLineId;
  }

  // -------------------------------------
  // get the intrinsic line
  // -------------------------------------
  public string GetString() {
    return m_line;
  }

  // -------------------------------------
  // get the time to live
  // -------------------------------------
  public float GetTimeToLive() {
    return m_timeToLive;
  }

  // -------------------------------------
  // return the character
  // -------------------------------------
  public rmStoryManager.CharacterId GetCharacter() {

    return m_character;
  }

  // -------------------------------------
  // called when story was returned as active
  // -------------------------------------
  public void OnWasRead() {

    // Publishes an "OnRead" quest event with the speaker name, the text and the line id, so
    // listeners can track which lines were seen.
    rmSingleton<rmEventManager>.Get().CreateEvent( new rmEventQuest("OnRead", rmSingleton<rmStoryManager>.Get().GetCharacterName( m_character ), m_line, m_lineId ) );
  }
}
