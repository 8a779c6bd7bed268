using UnityEngine;

/// <summary>
/// The bar over a character that shows its health.
/// </summary>
public class LifeBar : MonoBehaviour
{
    public UISprite Fill;

    private Character m_character;

    void Start()
    {
        m_character = GetComponentInParent<Character>();
    }

    void Update()
    {
        if (m_character != null && Fill != null)
        {
            Fill.fillAmount = m_character.CurrentStats.Health / m_character.GetMaxHealth();
        }
    }
}
