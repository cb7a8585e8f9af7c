/*
 * Every frame, in the editor too, sets the X scale to 2 times the Y:X ratios of its parent and
 * grandparent, so those non-uniform scales cancel out along X.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DangerCrystalScale : MonoBehaviour
{
    public Transform parentTransform;
    public Transform parentParentTransform;

    void Update()
    {
        // A parent scaled (1, 2) under a uniform grandparent gives X 4, so world X and Y both come
        // to 4.
        float newX = 2.0f * (parentTransform.localScale.y / parentTransform.localScale.x) * (parentParentTransform.localScale.y / parentParentTransform.localScale.x);
        transform.localScale = new Vector3(newX, 2.0f, 2.0f);
    }
}
