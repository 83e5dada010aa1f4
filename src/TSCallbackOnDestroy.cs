using UnityEngine;

/// <summary>
/// Remembers a mesh and can fire a callback with it when destroyed. Used for doing automatic cleanup in a declarative way.
/// </summary>
public class TSCallbackOnDestroy : MonoBehaviour {
    /// <summary>
    /// Kept so the destroy callback can be given the mesh this object was paired with.
    /// </summary>
    public Mesh mesh;

    public System.Action<Mesh> callWithMeshOnDestroy;

    private void OnDestroy() {
        // The callback gets the remembered mesh, then the reference is dropped so this component
        // no longer holds it.
        callWithMeshOnDestroy?.Invoke(mesh);
        mesh = null;
    }
}
