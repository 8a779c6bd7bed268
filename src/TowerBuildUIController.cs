using UnityEngine;

/// <summary>
/// Creates one build button for every Tower under TowersParent, nested ones included, and none when
/// TowersParent is unassigned.
/// </summary>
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
        if (TowersParent == null)
        {
            Debug.LogWarning("TowerBuildController> TowersParent is null.");
            return;
        }


        foreach (Tower target in TowersParent.GetComponentsInChildren<Tower>())
        {
            BuildButtonUIController bbui = Instantiate(Button) as BuildButtonUIController;
            bbui.transform.parent = transform;
            // Reparenting keeps world scale, so local scale is reset to stop this object's scale
            // from resizing the button.
            bbui.transform.localScale = Vector3.one;
            bbui.GameUICamera = GameUICamera;
            bbui.Controller = Controller;
            bbui.Minimap = Minimap;
            bbui.Target = target;
        }
    }
}
