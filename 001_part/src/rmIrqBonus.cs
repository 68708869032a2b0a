using UnityEngine;


/// <summary>
/// Base for timed bonuses. Subclasses start in OnStart, run per frame in Execute, and set m_isDone
/// when finished.
/// </summary>
public class rmIrqBonus {

	public enum Id {
		SlowMo,
		RamFlush,
		BusFlush,
		Punchin,
	}

	protected GameObject m_myModel;
	protected bool m_isDone;
	protected rmDigitalShotSpawner m_shotSpawner;
	protected rmIxlaTecGame m_game;
	protected float m_timer;
	protected Color m_color = Color.green;

	public rmIrqBonus(rmDigitalShotSpawner shotSpawner, GameObject myModel )
	{
		m_shotSpawner = shotSpawner;
		m_isDone = false;
		m_myModel = myModel;
		m_game = rmIxlaTecGame.Get ();
	}

	public GameObject CloneModel()
	{
		return GameObject.Instantiate(m_myModel) as GameObject;
	}

	public bool IsDone()
	{
		return m_isDone;
	}
	
	public void SetParent( Transform parent )
	{
		if (m_myModel!=null) {
			// A null parent hides the model and any parent shows it. It is then reset to the
			// parent's origin at unit scale.
			if ( null==parent ) {
				m_myModel.SetActive( false );
			} else {
				m_myModel.SetActive(true);
			}

			m_myModel.gameObject.transform.parent = parent;
			m_myModel.gameObject.transform.localPosition = new Vector3( 0, 0, 0 );
			m_myModel.gameObject.transform.localScale = new Vector3(1,1,1 );
			m_myModel.gameObject.transform.rotation = new Quaternion( 0,0,0,0 );
		}
	}

	public virtual void OnStart()
	{
	}

	public virtual void Execute()
	{
	}

	public virtual string GetTitle()
	{
		return "Base Irq";
	}

	public virtual Color GetColor()
	{
		return m_color;
	}


}
