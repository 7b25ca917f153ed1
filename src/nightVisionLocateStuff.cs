using UnityEngine;

/// <summary>
/// Holds two inspector-set references. The lifecycle methods run no code.
/// </summary>
public class nightVisionLocateStuff : MonoBehaviour
{
    public GameObject Mask;
    public GameObject directionalLight;
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
       
    }
}
