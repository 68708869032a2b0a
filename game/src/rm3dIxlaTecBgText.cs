/*
 * Spawns a faint line of random binary digits at a random depth on one side of the view, drifts it
 * sideways each frame, and destroys it once no camera sees it, lowering the spawner's live count.
 */
using UnityEngine;

public class rm3dIxlaTecBgText : MonoBehaviour
{

    MeshRenderer m_renderer;
    Vector3 m_offset;
    TextMesh    m_mesh;

    float m_speed = 0.6f;

    public void Start ()
    {
        m_renderer = gameObject.GetComponent<MeshRenderer>();
        m_mesh = gameObject.GetComponent<TextMesh>();
        m_offset = new Vector3();

        string ss = "";

        int n = (int) rmUtil.RandRange(40,40);
        for (int i=0; i<n; i++)
        {
            if (rmUtil.Rand() > 0.5f)
            {
                ss += "1";
            }
            else
            {
                ss += "0";
            }
        }
        m_mesh.text = ss;


        // d is the drift sign: a text starting at x=15 moves toward negative x, while one starting
        // at x=-15 is anchored at its right edge and moves toward positive x.
        float d = 1;
        if (rmUtil.Rand() > 0.5f)
        {
            m_offset.x = 15;
            d = -1;
        }
        else
        {
            m_offset.x = -15;
            m_mesh.anchor = TextAnchor.UpperRight;
        }
        m_offset.y = rmUtil.RandRange(-10,12);
        m_offset.z = rmUtil.RandRange(-35,-20);

      m_speed = d*rmUtil.RandRange(0.6f, 4.0f);

        Color c = m_mesh.color;
        // Alpha ends up between 0.1 and 0.5; for example, a roll of 3.0 gives 0.3.
        c.a = rmUtil.RandRange(1.0f, 5.0f)*0.1f;
        m_mesh.color = c;


    }

    public void Update ()
    {
        m_offset.x += Time.deltaTime*m_speed;
        transform.position = m_offset;
    }

    public virtual void OnBecameInvisible()
    {
        GameObject.Destroy(gameObject);
        rm3dIxlaTecBgTextSpawner.m_count--;
    }
}
