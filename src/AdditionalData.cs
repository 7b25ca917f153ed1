/*
 * Serializable holder for one 2D, one 3D and one 4D vector.
 */
using UnityEngine;

[System.Serializable]
public class AdditionalData {

    public Vector2 v2;
    public Vector3 v3;
    public Vector4 v4;




}
