using UnityEngine;


/// <summary>
/// Each setter writes back a whole new vector, because Transform position is a value-typed property
/// and its components cannot be assigned directly.
/// </summary>
public static class TransformExtension {
    #region Extension of Vector3
    public static void SetX(this Transform transform, float x) {
        Vector3 temp = new Vector3(x, transform.position.y, transform.position.z);
        transform.position = temp;
    }

    public static void SetY(this Transform transform, float y) {
        Vector3 temp = new Vector3(transform.position.x, y, transform.position.z);
        transform.position = temp;
    }

    public static void SetZ(this Transform transform, float z) {
        Vector3 temp = new Vector3(transform.position.x, transform.position.y, z);
        transform.position = temp;
    }

    public static void SetLocalX(this Transform transform, float x) {
        Vector3 temp = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
        transform.localPosition = temp;
    }

    public static void SetLocalY(this Transform transform, float y) {
        Vector3 temp = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
        transform.localPosition = temp;
    }

    public static void SetLocalZ(this Transform transform, float z) {
        Vector3 temp = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
        transform.localPosition = temp;
    }
    /// <summary>
    /// Keeps the current local Z and replaces only X and Y.
    /// </summary>
    public static void SetLocalXY(this Transform transform, float x, float y) {
        Vector3 temp = new Vector3(x, y, transform.localPosition.z);
        transform.localPosition = temp;
    }
    #endregion


}
