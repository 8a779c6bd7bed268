using UnityEngine;

/// <summary>
/// The enemy base's boss: it waits through the intro and fights once StartBoss is called.
/// </summary>
public class Boss : Character
{
    public override void Init()
    {
        base.Init();
        CanUpdate = false;
    }

    public void StartBoss()
    {
        CanUpdate = true;
    }
}
