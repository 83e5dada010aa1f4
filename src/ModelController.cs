using UnityEngine;

/// <summary>
/// The bear's model: its animation and the material and colour of its body.
/// </summary>
public class ModelController : MonoBehaviour {

    public static ModelController Instance;

    public MegaPointCacheAnimator animat;
    public SkinnedMeshRenderer bearMesh;
    /// <summary>
    /// Indexed by MaterialType.
    /// </summary>
    public Material[] mainMaterials;

    void Awake()
    {
        Instance = this;
    }

    public void Animate(string name)
    {
        animat.freezeTime = false;
        animat.PlayClip(name);
    }

    /// <summary>
    /// Slot 0 of the bear's materials is the body; 1 and 2 (mouth and eyes) are left alone.
    /// </summary>
    public void UpdateColor()
    {
        Material[] materials = bearMesh.materials;
        materials[0].color = Windows.GetWindow<WindowColors>().GetSelectedColor();
        bearMesh.materials = materials;
    }

    public void SetMainMaterial(MaterialType type)
    {
        Material[] materials = bearMesh.materials;
        materials[0] = mainMaterials[(int)type];
        bearMesh.materials = materials;
        UpdateColor();
    }
}
