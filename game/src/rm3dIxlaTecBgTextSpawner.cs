/*
 * Fills the scene with 20 drifting binary-text objects on wake, then adds one more after each
 * random 0.5 to 1 second wait, keeping a static count of live instances that each text object
 * lowers when it leaves view.
 */
using UnityEngine;

public class rm3dIxlaTecBgTextSpawner : MonoBehaviour
{
    public static int m_count;
    public GameObject   m_bgTextObj;
    
    float m_timer;
    float m_minTime = 0.5f;
    float m_maxTime = 1f;

    public void Awake ()
    {
        for (int i=0; i<20; i++)
        SpawnOne();
    }



    public void SpawnOne()
    {


        GameObject n = (GameObject) GameObject.Instantiate(m_bgTextObj);
        if (null != n)
        {
            // The object is parked far away until the text's own Start and Update give it its real
            // position.
            n.transform.position = new Vector3(1000,1000,1000);
            rm3dIxlaTecBgText q = n.GetComponent<rm3dIxlaTecBgText>();
            if (q != null)
            {
                m_count++;

                n.transform.parent = transform;
            }
        }
    }




    public void Update ()
    {
        m_timer -= Time.deltaTime;
        if (m_timer < 0.0f)
        {
            m_timer = rmUtil.RandRange(m_minTime, m_maxTime);
            SpawnOne();
        }
    }
	

    public void OnGUI()
    {

    }



}
