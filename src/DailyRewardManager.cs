using UnityEngine;

/// <summary>
/// The daily reward popup; ClosePopUp hides it once the gift box has been opened.
/// </summary>
public class DailyRewardManager : MonoBehaviour
{
    public void ClosePopUp()
    {
        gameObject.SetActive(false);
    }
}
