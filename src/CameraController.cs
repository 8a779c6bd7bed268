using UnityEngine;

/// <summary>
/// The level camera: follows its target (smoothly while lerp is on), is dragged and zoomed within
/// its bounds, and resumes following after a delay.
/// </summary>
public class CameraController : MonoBehaviour
{
    [SerializeField]
    private Camera m_camera;
    public Vector3 FollowOffset = new Vector3(0, 10, -10);
    public float LerpSpeed = 5f;
    public Vector3 MinPosition = new Vector3(-100, -100, -100);
    public Vector3 MaxPosition = new Vector3(100, 100, 100);
    public float MinFOV = 10f;
    public float MaxFOV = 40f;
    [SerializeField]
    private bool m_hasBoss;

    private Character m_target;
    private Vector3 m_targetOffset;
    private bool m_following;
    private bool m_lerp = true;
    private float m_followDelay;

    public Camera CurrentCamera
    {
        get { return m_camera; }
    }

    public Character Target
    {
        get { return m_target; }
    }

    public bool HasBoss
    {
        get { return m_hasBoss; }
    }

    public bool IsFollowingTarget
    {
        get { return m_following; }
    }

    void Awake()
    {
        if (m_camera == null)
        {
            m_camera = GetComponentInChildren<Camera>();
        }
    }

    void LateUpdate()
    {
        if (m_followDelay > 0)
        {
            m_followDelay -= Time.deltaTime;
            if (m_followDelay <= 0)
            {
                m_following = true;
            }
        }

        if (!m_following || m_target == null)
        {
            return;
        }

        Vector3 l_goal = Clamp(m_target.transform.position + FollowOffset + m_targetOffset);
        transform.position = m_lerp ? Vector3.Lerp(transform.position, l_goal, LerpSpeed * Time.deltaTime) : l_goal;
    }

    private Vector3 Clamp(Vector3 p_position)
    {
        return new Vector3(Mathf.Clamp(p_position.x, MinPosition.x, MaxPosition.x), Mathf.Clamp(p_position.y, MinPosition.y, MaxPosition.y), Mathf.Clamp(p_position.z, MinPosition.z, MaxPosition.z));
    }

    public void SetFollowTarget(Character p_target, bool p_lerp)
    {
        SetFollowTarget(p_target, p_lerp, Vector3.zero);
    }

    public void SetFollowTarget(Character p_target, bool p_lerp, Vector3 p_offset)
    {
        m_target = p_target;
        m_targetOffset = p_offset;
        m_lerp = p_lerp;
        m_following = true;
        m_followDelay = 0;
    }

    /// <summary>
    /// Following resumes after p_seconds.
    /// </summary>
    public void DelayFollow(float p_seconds)
    {
        m_followDelay = p_seconds;
    }

    public void EnableLerp()
    {
        m_lerp = true;
    }

    public void DisableLerp()
    {
        m_lerp = false;
    }

    /// <summary>
    /// Moves the camera there and stops following; refused (false) outside the bounds.
    /// </summary>
    public bool SetCameraPosition(Vector3 p_position, bool p_dragging)
    {
        if (Clamp(p_position) != p_position)
        {
            return false;
        }

        m_following = false;
        transform.position = p_position;
        return true;
    }

    /// <summary>
    /// A drag grabbed a ground point: following stops.
    /// </summary>
    public void SetDragStartPosition(Vector3 p_position)
    {
        m_following = false;
        m_followDelay = 0;
    }

    public void SetFOV(float p_fov)
    {
        m_camera.fieldOfView = Mathf.Clamp(p_fov, MinFOV, MaxFOV);
    }

    public void SetMinimapCameraPosition(Vector3 p_position)
    {
        SetMinimapCameraPosition(p_position, false, false);
    }

    /// <summary>
    /// Places the camera over a point of the map (at once, or smoothly with p_lerp); with
    /// p_follow it keeps following its target afterwards.
    /// </summary>
    public void SetMinimapCameraPosition(Vector3 p_position, bool p_lerp, bool p_follow)
    {
        m_following = p_follow;
        m_lerp = p_lerp;
        transform.position = p_lerp ? Vector3.Lerp(transform.position, Clamp(p_position), LerpSpeed * Time.deltaTime) : Clamp(p_position);
    }
}
