using UnityEngine;

/// <summary>
/// The level camera: follows a target, is dragged and zoomed within its bounds.
/// </summary>
public class CameraController : MonoBehaviour
{
    public Camera CurrentCamera
    {
        get { throw new System.NotImplementedException(); }
    }

    public Character Target
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool HasBoss
    {
        get { throw new System.NotImplementedException(); }
    }

    public bool IsFollowingTarget
    {
        get { throw new System.NotImplementedException(); }
    }

    public void SetFollowTarget(Character p_target, bool p_lerp)
    {
        throw new System.NotImplementedException();
    }

    public void SetFollowTarget(Character p_target, bool p_lerp, Vector3 p_offset)
    {
        throw new System.NotImplementedException();
    }

    public void DelayFollow(float p_seconds)
    {
        throw new System.NotImplementedException();
    }

    public void EnableLerp()
    {
        throw new System.NotImplementedException();
    }

    public void DisableLerp()
    {
        throw new System.NotImplementedException();
    }

    public bool SetCameraPosition(Vector3 p_position, bool p_dragging)
    {
        throw new System.NotImplementedException();
    }

    public void SetDragStartPosition(Vector3 p_position)
    {
        throw new System.NotImplementedException();
    }

    public void SetFOV(float p_fov)
    {
        throw new System.NotImplementedException();
    }

    public void SetMinimapCameraPosition(Vector3 p_position)
    {
        throw new System.NotImplementedException();
    }

    public void SetMinimapCameraPosition(Vector3 p_position, bool p_lerp, bool p_follow)
    {
        throw new System.NotImplementedException();
    }
}
