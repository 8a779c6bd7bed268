// Stand-in for NGUI's widgets and buttons: labels, sprites, atlases, anchors, button messages,
// button animations and the UI camera. Nothing is drawn; the state the game sets is kept.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    [SerializeField] private string mText = "";
    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIAtlas : MonoBehaviour
{
    /// <summary>The names of the sprites the atlas holds.</summary>
    public List<string> spriteList = new List<string>();
}

public class UISprite : UIWidget
{
    [SerializeField] private string mSpriteName = "";
    [SerializeField] private float mFillAmount = 1f;
    [SerializeField] private UIAtlas mAtlas;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
}

/// <summary>Plays the atlas sprites whose names start with namePrefix, in name order.</summary>
public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField] private int mFPS = 30;
    [SerializeField] private string mPrefix = "";
    private readonly List<string> m_frames = new List<string>();
    private float m_delta;
    private int m_index;

    public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
    public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }

    private void Start() { RebuildSpriteList(); }

    private void RebuildSpriteList()
    {
        m_frames.Clear();
        UISprite sprite = GetComponent<UISprite>();
        if (sprite == null || sprite.atlas == null) return;
        foreach (string n in sprite.atlas.spriteList) if (string.IsNullOrEmpty(mPrefix) || n.StartsWith(mPrefix)) m_frames.Add(n);
        m_frames.Sort(System.StringComparer.Ordinal);
    }

    public void Reset()
    {
        m_index = 0;
        m_delta = 0;
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && m_frames.Count > 0) sprite.spriteName = m_frames[0];
    }

    private void Update()
    {
        if (m_frames.Count < 2 || mFPS <= 0) return;
        m_delta += Time.unscaledDeltaTime;
        float rate = 1f / mFPS;
        while (m_delta >= rate)
        {
            m_delta -= rate;
            if (++m_index >= m_frames.Count) m_index = 0;
            GetComponent<UISprite>().spriteName = m_frames[m_index];
        }
    }
}

public class UIAnchor : MonoBehaviour
{
}

public class UIButton : MonoBehaviour
{
    /// <summary>A disabled button turns its collider off, so clicks no longer reach it.</summary>
    public bool isEnabled
    {
        get { Collider c = collider; return c != null ? c.enabled : enabled; }
        set
        {
            Collider c = collider;
            if (c != null) c.enabled = value; else enabled = value;
        }
    }
}

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string disabledSprite;

    public bool isEnabled
    {
        get { Collider c = collider; return c != null && c.enabled; }
        set
        {
            Collider c = collider;
            if (c != null) c.enabled = value;
            if (target != null) target.spriteName = value ? normalSprite : disabledSprite;
        }
    }
}

/// <summary>On a click, sends functionName (with the button) to target, or to its own object without one.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    private void OnClick()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject receiver = target != null ? target : gameObject;
        receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>On a click, plays clipName of the target animation; when it ends, sends callWhenFinished to eventReceiver.</summary>
public class UIButtonPlayAnimation : MonoBehaviour
{
    public Animation target;
    public string clipName;
    public GameObject eventReceiver;
    public string callWhenFinished;
    private bool m_playing;

    private void OnClick()
    {
        if (target == null) return;
        m_playing = string.IsNullOrEmpty(clipName) ? target.Play() : target.Play(clipName);
    }

    private void Update()
    {
        if (!m_playing || target.isPlaying) return;
        m_playing = false;
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>Scales its target on hover and press; nothing hovers or presses here.</summary>
public class UIButtonScale : MonoBehaviour
{
}

/// <summary>The camera that draws and hit-tests the UI.</summary>
public class UICamera : MonoBehaviour
{
    private static readonly List<UICamera> s_list = new List<UICamera>();
    /// <summary>The camera of the last UI event.</summary>
    public static Camera currentCamera;

    public static Camera mainCamera
    {
        get
        {
            s_list.RemoveAll(c => c == null);
            foreach (UICamera c in s_list) if (c.enabled && c.gameObject.activeInHierarchy) return c.camera;
            return null;
        }
    }

    private void Awake() { s_list.Add(this); }
    private void OnDestroy() { s_list.Remove(this); }

    // NGUI processes its input each frame and keeps the camera of the event.
    private void Update() { currentCamera = camera; }
}
