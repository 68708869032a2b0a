/*
 * Lets the user turn an object by dragging with a mouse or a single touch. On press, GetInput
 * stores m_upHandle, which is the reversed direction to the pointer minus transform.up. While the
 * drag lasts it returns the pointer's screen position, and Update derives a new up vector from it.
 * On the press frame GetInput returns zero, so Update leaves the object unchanged until the
 * pointer moves.
 */
using UnityEngine;

public class rmCubeMove : MonoBehaviour
{
    Vector3 m_upHandle;

    // Use this for initialization
    void Awake()
    {

    }

    void Start()
    {

    
    }

    /// <summary>
    /// Projects the screen point using the z offset between object and camera as depth, then
    /// returns the unit direction from the object to that point.
    /// </summary>
    Vector3 GetWorldVec(Vector2 v)
    {

        Vector3 point = Camera.main.ScreenToWorldPoint(new Vector3(v.x, v.y, transform.position.z - Camera.main.transform.position.z));
        Vector3 res = (point - transform.position).normalized;
        return res;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 v = GetInput();

        if (m_over == false)
            return;

        if (v != Vector2.zero)
        {
            // This gives r = dir - dir0 - up0, so up becomes normalize(up0 + dir0 - dir). For
            // example, with press direction (1,0,0) and up (0,1,0), the handle is (-1,-1,0); if
            // the pointer has not moved, r = (0,-1,0) and up stays (0,1,0).
            Vector3 r = GetWorldVec(v) - (-1f * m_upHandle);
            r.Normalize();
            // Only drags that leave the up axis (r negated) with positive y turn the object, so it
            // never flips upside down.
            if (r.y < 0)
                transform.up = r*-1;
        }


    }

    Vector2 GetInput()
    {
        Vector2 res ;
        res.x= 0;
        res.y = 0;

        Vector2 posFirstTouch = Vector2.zero;

   
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                Touch firstTouch = Input.GetTouch(0);

                if (firstTouch.phase == TouchPhase.Began)
                {
                    // Get movement of the finger since last frame
                    m_touchStartPosition = Input.GetTouch(0).position;
                    // Captures the grab offset so later drags rotate relative to where the object
                    // was grabbed instead of snapping up to the pointer.
                    m_upHandle = GetWorldVec(m_touchStartPosition) * -1f - transform.up;
                }
                else if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    Vector2 p = Input.GetTouch(0).position;
                    res.x = p.x;
                    res.y = p.y;
                    posFirstTouch = res;
                }
                else if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    Vector2 p = Input.GetTouch(0).position;
                    res.x = p.x;
                    res.y = p.y;
                    posFirstTouch = res;
                }
            }
        }
        else
        {
            if (Input.GetButtonDown("Fire1"))
            {
                m_touchStartPosition = Input.mousePosition;
                m_upHandle = GetWorldVec(m_touchStartPosition) * -1f - transform.up;
            }
            else if (Input.GetButton("Fire1"))
            {
                res.x = Input.mousePosition.x;
                res.y = Input.mousePosition.y;
                posFirstTouch = res;
            }
        }

        // Stationary touches, press frames and released buttons all return zero, which Update
        // treats as no input.
        return posFirstTouch;
    }


    Vector2 m_touchStartPosition;
    public float m_touchAreaPixelSize = 10f;

    bool m_over = true;
}
