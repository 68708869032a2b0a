using UnityEngine;

/// <summary>
/// Spins the main LED board about y at m_speed degrees per second until currAngle reaches maxAngle,
/// then removes itself. On the final frame the step becomes whatever brings the board's y angle to
/// 360, which leaves it square. Unity defers Destroy to the end of the frame, so that last Rotate
/// still runs.
/// </summary>
public class rmRoPotata : MonoBehaviour
{
    public float m_speed = 300.0f;
    public float currAngle;
    public float maxAngle = 360.0f;
    GameObject obj;

    public void Awake()
    {
        obj = rmIxlaTecGame.Get().m_ledMainBoard.gameObject;
    }

    public void Update()
    {
        float deltaDegree = Time.deltaTime * m_speed;
        currAngle += deltaDegree;
        if (currAngle >= maxAngle)
        {
            GameObject.Destroy(gameObject);
            deltaDegree = 360.0f - obj.transform.eulerAngles.y;
        }

        obj.transform.Rotate(0.0f, deltaDegree, 0.0f);
    }
}
