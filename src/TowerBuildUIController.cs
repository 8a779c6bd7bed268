/*
 * Creates one build button for each active Tower under TowersParent, parents it to this object and
 * gives it the camera, controller, minimap and target tower.
 */
using UnityEngine;

public class TowerBuildUIController : MonoBehaviour 
{
    public Camera GameUICamera;

    public TowerController Controller;
    public MinimapController Minimap;
    public BuildButtonUIController Button;

    public GameObject TowersParent;

    // Start
    private void Start()
    {
        // Without a parent, it logs a warning and creates no buttons.
        if (TowersParent == null)
        {
            Debug.LogWarning("TowerBuildController> TowersParent is null.");
            return;
        }


        foreach (Tower target in TowersParent.GetComponentsInChildren<Tower>())
        {
            BuildButtonUIController buildButton = Instantiate(Button) as BuildButtonUIController;
            buildButton.transform.parent = transform;
            // Setting transform.parent keeps the world scale, so the local scale is reset to one.
            buildButton.transform.localScale = Vector3.one;
            buildButton.GameUICamera = GameUICamera;
            buildButton.Controller = Controller;
            buildButton.Minimap = Minimap;
            buildButton.Target = target;
        }
    }
}
