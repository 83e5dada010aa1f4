// Stand-in for the mesh-slicing plug-in (its AbstractSliceHandler and slice call), which can't be
// had here. A slice makes two half-size clones of the target, one on each side of the plane.
using UnityEngine;

/// <summary>
/// Components on a sliced object that are told about the pieces.
/// </summary>
public abstract class AbstractSliceHandler : MonoBehaviour
{
    public abstract void handleSlice(GameObject[] results);
}

public static class Slicer
{
    /// <summary>
    /// Cuts the target in two along the plane through point with the given normal: two clones,
    /// each halved along the normal's main axis and moved a quarter of the target's size to its
    /// side of the plane, keeping the target's velocity. The target's slice handlers get the pieces,
    /// then the target is destroyed.
    /// </summary>
    public static GameObject[] Slice(GameObject target, Vector3 point, Vector3 normal)
    {
        Vector3 n = normal.magnitude > 1e-5f ? normal.normalized : Vector3.up;

        // The main axis of the normal: 0 x, 1 y, 2 z.
        float ax = Mathf.Abs(n.x), ay = Mathf.Abs(n.y), az = Mathf.Abs(n.z);
        int axis = ax >= ay && ax >= az ? 0 : ay >= az ? 1 : 2;

        Transform tr = target.transform;
        Vector3 halfScale = tr.localScale;
        halfScale[axis] /= 2f;
        float shift = Mathf.Abs(tr.localScale[axis]) / 4f;

        Rigidbody body = target.GetComponent<Rigidbody>();

        GameObject[] pieces = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            float side = i == 0 ? 1f : -1f;
            GameObject piece = Object.Instantiate(target, tr.position + n * (shift * side), tr.rotation);
            piece.transform.localScale = halfScale;
            if (body != null)
            {
                Rigidbody pieceBody = piece.GetComponent<Rigidbody>();
                if (pieceBody != null)
                    pieceBody.velocity = body.velocity;
            }
            pieces[i] = piece;
        }

        foreach (AbstractSliceHandler handler in target.GetComponents<AbstractSliceHandler>())
        {
            handler.handleSlice(pieces);
        }

        Object.Destroy(target);
        return pieces;
    }
}
