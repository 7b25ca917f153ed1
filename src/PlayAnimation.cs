/*
 * Sets the "GiftOpen" and "Open" flags on whichever Animator the caller passes in. Opening the box
 * also starts a timer that closes the daily reward popup after timeToClose seconds.
 */
using UnityEngine;
using System.Collections;

public class PlayAnimation : MonoBehaviour
{
  [SerializeField]
  private float timeToClose;

  private DailyRewardManager m_DailyRewardManager;

  private void Start()
  {
    // ClosePanel calls this component, so a DailyRewardManager must sit on this same object.
    m_DailyRewardManager = GetComponent<DailyRewardManager>();
  }
  public void EnableAnimation(Animator anim)
  {
    anim.SetBool("GiftOpen", true);
    print("PlayAnimation.EnableAnimation");
  }

  public void DisableAnimation(Animator anim)
  {
    anim.SetBool("GiftOpen", false);
    print("PlayAnimation.DisableAnimation");
  }

  public void EnableBox(Animator anim)
  {
    anim.SetBool("Open", true);
    // Started by name, so each EnableBox call runs its own timer, and every timer that finishes
    // calls ClosePopUp.
    StartCoroutine("ClosePanel");
    print("PlayAnimation.EnableBox");
  }

  public void DisableBox(Animator anim)
  {
    anim.SetBool("Open", false);
    print("PlayAnimation.DisableBox");
  }

  IEnumerator ClosePanel()
  {
    yield return new WaitForSeconds(timeToClose);
    m_DailyRewardManager.ClosePopUp();
  }
}
