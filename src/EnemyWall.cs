using UnityEngine;

/// <summary>
/// The wall in front of the enemy base. When the main goal is done it falls: the base can be
/// attacked and the "wall is down" banner shows.
/// </summary>
public class EnemyWall : MonoBehaviour
{
    public WallIsDownView WallIsDownView;

    public void Fall()
    {
        GameController.Instance.WallIsUp = false;
        gameObject.SetActive(false);
        if (WallIsDownView != null)
        {
            WallIsDownView.gameObject.SetActive(true);
            WallIsDownView.Show();
        }
    }
}
