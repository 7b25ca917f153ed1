using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelOnClick : MonoBehaviour
{
    // Update is called once per frame
    private void Update()
    {
        // Button 0 is the primary mouse button. GetMouseButtonDown is true only in the frame the
        // button is pressed, so one click sends one message.
        if (Input.GetMouseButtonDown(0))
        {
            // SendMessage calls LoadNextLevel on every script attached to this GameObject. If no
            // script has that method, Unity logs an error.
            gameObject.SendMessage(methodName: "LoadNextLevel");
        }
    }
}
