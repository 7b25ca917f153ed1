/*
 * Pause screen that, while active, copies the timer and enemy texts, shows the mission goal and a
 * randomly picked promoted game, and runs a three-slot carousel over the player's unlocked
 * weapons. Opening registers with BackButton and centres the carousel on the active weapon. The
 * arrow buttons only move the display. The chosen weapon is applied, and a zero time scale
 * restored, in OnDisable only when isClosedByPlayer was set first by ClosePauseCanvas,
 * ReturnToMenu or the back-button RemovePopup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class PauseManager : MonoBehaviour, IPopup
{
  public Text m_TimeText;
  public Text m_EnemyText;
  public Text m_MissionText;
  public Text m_WeaponName;
  public Image m_MissionRewardImage;

  public Text m_OtherGameNameField;
  public Image m_OtherGameSpriteField;
  public GameObject[] m_LevelSelectObjs;
  public OtherGamesButtonObj[] m_OtherGames;
  /// <summary>
  /// Picked once per opening and read again by OpenOtherGameLink, so the link matches the game on
  /// screen.
  /// </summary>
  private int m_CurrentGameIndex;

  [SerializeField]
  [HideInInspector]
  private UIWeaponReward weaponReward;

  public WeaponSelectionObj LeftWeapon;
  public WeaponSelectionObj MidWeapon;
  public WeaponSelectionObj RightWeapon;
  private int leftWeaponIndex = -1;
  private int midWeaponIndex = -1;
  private int rightWeaponIndex = -1;

  private bool isOpen;
  private PlayerWeapons playerWeapons;
  /// <summary>
  /// Read in OnDisable to tell a player close apart from any other deactivation; it is reset on
  /// each enable.
  /// </summary>
  private bool isClosedByPlayer;

  List<Weapon> weaponList = new List<Weapon>();

  private void OnEnable()
  {
    BackButton.AddPopup(this);
    m_WeaponName.text = string.Empty;
    isClosedByPlayer = false;
    m_TimeText.text = UIInformationManager.Instance.m_TimerText.text;
    m_EnemyText.text = UIInformationManager.Instance.m_EnemyText.text;
    SetMissionInfo();

    m_CurrentGameIndex = Random.Range(0, m_OtherGames.Length);
    m_OtherGameNameField.text = m_OtherGames[m_CurrentGameIndex].GameName;
    m_OtherGameSpriteField.sprite = m_OtherGames[m_CurrentGameIndex].GameImage;

    if (!playerWeapons)
      playerWeapons = FindObjectOfType<PlayerWeapons>();

    ResetWeaponSelect();
    // Must be true before LoadWeaponList runs, so SetMidWeapon centres on the active weapon rather
    // than the fallback index.
    isOpen = true;
    LoadWeaponList();

    if (midWeaponIndex != -1)
    {
      m_WeaponName.text = weaponList[midWeaponIndex].gameObject.name;
      // Shown as the carousel shows it.
      if (m_WeaponName.text == "Knife")
      {
        m_WeaponName.text = "Machete";
      }
    }
  }

  private void OnDisable()
  {
    BackButton.RemovePopup(this);
    // A deactivation not flagged as a player close, such as RestartLevel, skips both the time
    // scale restore and the weapon switch.
    if (!isClosedByPlayer)
    {
      isOpen = false;
      return;
    }
    if (Time.timeScale == 0f)
    {
      Time.timeScale = 1f;
    }
    if (midWeaponIndex == -1)
    {
      return;
    }
    WeaponID id = weaponList[midWeaponIndex].id;
    // Selecting only when the id differs avoids reselecting the weapon already held.
    if (playerWeapons.currentWeaponID != id)
    {
      playerWeapons.SelectWeapon(id);
    }
    isOpen = false;
  }

  public void RemovePopup()
  {
    ClosePauseCanvas();
  }

  private void LoadWeaponList()
  {
    weaponList.Clear();
    Weapon weapon = null;
    for (int i = 0; i < playerWeapons.Count; i++)
    {
      weapon = playerWeapons[i];
      // Null entries, weapons with id 0 and locked weapons are all left out of the carousel.
      if (!weapon || weapon.id == 0)
      {
        continue;
      }
      if (weapon.unlocked)
      {
        weaponList.Add(weapon);
      }
    }
    SetupCarousel();
  }

  private void SetupCarousel()
  {
    // With no weapons, the slots stay hidden as ResetWeaponSelect left them and midWeaponIndex
    // stays -1, so closing switches no weapon.
    if (weaponList.Count == 0)
    {
      return;
    }
    Weapon weapon = null;
    weapon = playerWeapons.activeWeapon;
    midWeaponIndex = weaponList.IndexOf(weapon);
    SetMidWeapon(weapon);
    // With a single weapon only the middle slot is filled.
    if (weaponList.Count <= 1)
    {
      return;
    }
    SetLeftWeapon();
    SetRightWeapon();
  }

  private void SetMidWeapon(Weapon weapon)
  {
    if (isOpen)
    {
      midWeaponIndex = weaponList.IndexOf(weapon);
      // If the active weapon isn't in the list, IndexOf gives -1 and the slot falls back to the
      // index from IndexUtility.Last.
      if (midWeaponIndex == -1)
      {
        midWeaponIndex = IndexUtility.Last(weaponList);
        weapon = weaponList[midWeaponIndex];
      }
    }
    else
    {
      midWeaponIndex = IndexUtility.Last(weaponList);
      weapon = weaponList[midWeaponIndex];
    }
    MidWeapon.WeaponImg.sprite = weapon.mySprite;
    MidWeapon.WeaponAmmo.text = $"{weapon.bulletsLeft}/{weapon.ammo}";
    // Using the sprite as a bool hides the image when the weapon has no sprite.
    MidWeapon.WeaponImg.enabled = MidWeapon.WeaponImg.sprite;
  }

  private void SetRightWeapon()
  {
    rightWeaponIndex = IndexUtility.Add(midWeaponIndex, weaponList);
    Weapon weapon = weaponList[rightWeaponIndex];
    RightWeapon.WeaponImg.sprite = weapon.mySprite;
    RightWeapon.WeaponAmmo.text = $"{weapon.bulletsLeft}/{weapon.ammo}";
    RightWeapon.WeaponImg.enabled = RightWeapon.WeaponImg.sprite;
  }

  private void SetLeftWeapon()
  {
    leftWeaponIndex = IndexUtility.Remove(midWeaponIndex, weaponList);
    Weapon weapon = weaponList[leftWeaponIndex];
    LeftWeapon.WeaponImg.sprite = weapon.mySprite;
    LeftWeapon.WeaponAmmo.text = $"{weapon.bulletsLeft}/{weapon.ammo}";
    LeftWeapon.WeaponImg.enabled = LeftWeapon.WeaponImg.sprite;
  }

  private void ResetWeaponSelect()
  {
    LeftWeapon.WeaponAmmo.text = (RightWeapon.WeaponAmmo.text = (MidWeapon.WeaponAmmo.text = string.Empty));
    LeftWeapon.WeaponImg.enabled = false;
    MidWeapon.WeaponImg.enabled = false;
    RightWeapon.WeaponImg.enabled = false;
    midWeaponIndex = (rightWeaponIndex = (leftWeaponIndex = -1));
  }

  public void LeftWeaponButton()
  {
    if (weaponList.Count <= 1)
    {
      return;
    }
    // Wraps below zero to the end of the list: with three weapons, index 0 becomes 2.
    midWeaponIndex--;
    if (midWeaponIndex < 0)
    {
      midWeaponIndex = weaponList.Count - 1;
    }
    ChangeWeaponWithCarouselUI();
  }

  public void RightWeaponButton()
  {
    if (weaponList.Count <= 1)
    {
      return;
    }
    // With three weapons, index 2 becomes (2 + 1) % 3 = 0.
    midWeaponIndex = (midWeaponIndex + 1) % weaponList.Count;
    ChangeWeaponWithCarouselUI();
  }

  /// <summary>
  /// Updates only the slots and the name label; the player's weapon changes later, in OnDisable.
  /// </summary>
  private void ChangeWeaponWithCarouselUI()
  {
    MidWeapon.WeaponImg.sprite = weaponList[midWeaponIndex].mySprite;
    MidWeapon.WeaponAmmo.text = weaponList[midWeaponIndex].bulletsLeft.ToString() + "/" + weaponList[midWeaponIndex].ammo.ToString();
    if (MidWeapon.WeaponImg.sprite == null)
    {
      MidWeapon.WeaponImg.enabled = false;
    }
    else
    {
      MidWeapon.WeaponImg.enabled = true;
    }
    SetLeftWeapon();
    SetRightWeapon();
    m_WeaponName.text = weaponList[midWeaponIndex].gameObject.name;
    if (m_WeaponName.text == "Knife")
    {
      m_WeaponName.text = "Machete";
    }
  }

  public void RestartLevel()
  {
    gameObject.SetActive(value: false);
    UIManager.LoadScene(SceneManagement.Name);
  }

  public void ClosePauseCanvas()
  {
    // Set before deactivating, because OnDisable runs inside SetActive(false) and reads this flag.
    isClosedByPlayer = true;
    gameObject.SetActive(value: false);
  }

  public void ReturnToMenu()
  {
    SceneManagement.Load("Menu");
    isClosedByPlayer = true;
    gameObject.SetActive(value: false);
  }

  public void OpenOtherGameLink()
  {
    // Logs the click with an empty parameter set before opening the link.
    Analytics.CustomEvent("ClickOtherGame", new Dictionary<string, object>{});
    Application.OpenURL(m_OtherGames[m_CurrentGameIndex].GameLink);
  }

  private void SetMissionInfo()
  {
    // Both the time text and the reward sprite are looked up with LevelIndex minus one, for
    // example 2 when LevelIndex is 3.
    int levelIndex = SceneManagement.LevelIndex - 1;
    string requiredTime = TimeManager.FormatTimeRequire(levelIndex);
    m_MissionText.text = string.Format("Finish mission within {0} to win", requiredTime);
    m_MissionRewardImage.sprite = weaponReward.GetSprite(levelIndex);
  }
}
