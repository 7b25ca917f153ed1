/*
 * PlacedInSceneResults holds a parent object and counts of objects created and not created. The
 * helper draws a blue wire sphere of AreaRadius around itself when selected in the editor.
 */
using UnityEngine;

public class PlacedInSceneResults
{
    public GameObject parent = null;
    public int objectsCreated = 0;
    public int objectsNotCreated = 0;
}

public class PlaceEnemiesWindowHelper : MonoBehaviour {
    [SerializeField]
    public float AreaRadius = 50.0f;

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, AreaRadius);
    }
}
