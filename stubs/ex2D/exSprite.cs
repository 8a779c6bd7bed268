// Stand-in for the ex2D asset's sprites and sprite animations: flip state, render camera and clips with a length.
using System.Collections.Generic;
using UnityEngine;

public class exPlane : MonoBehaviour
{
    public Camera renderCamera;
}

public class exSpriteBase : exPlane
{
    public bool isHFlipped { get { return transform.localScale.x < 0; } }
}

public class exSprite : exSpriteBase
{
    /// <summary>Mirrors the sprite horizontally by negating its x scale.</summary>
    public void HFlip()
    {
        Vector3 s = transform.localScale;
        s.x = -s.x;
        transform.localScale = s;
    }
}

[System.Serializable]
public class exSpriteAnimClip
{
    public string name;
    public float length;
}

public class exSpriteAnimState
{
    public string name;
    public float length;
    public float time;
}

/// <summary>Plays named clips for their length.</summary>
public class exSpriteAnimation : MonoBehaviour
{
    public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();
    private exSpriteAnimState m_current;

    public exSpriteAnimState GetAnimation(string _name)
    {
        exSpriteAnimClip clip = animations.Find(c => c.name == _name);
        return clip == null ? null : new exSpriteAnimState { name = clip.name, length = clip.length };
    }

    public void Play(string _name) { m_current = GetAnimation(_name); }
    public string CurrentName { get { return m_current == null ? null : m_current.name; } }

    private void Update()
    {
        if (m_current == null) return;
        m_current.time += Time.deltaTime;
        if (m_current.time >= m_current.length) m_current = null;
    }
}
