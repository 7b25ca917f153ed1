using UnityEngine;

public class Pickup_Armor : MonoBehaviour
{
  public float armorToAdd = 25;
  //how much armor we add to the players armor
  public bool removeOnUse = true;
  //True destroys the gameobject on use
  public AudioClip pickupSound;
  //sound plays when picked up
  public AudioClip fullSound;
  //plays if the effect is refused due to full health or armor
  private FPSPlayer targetFPSPlayer;
  //script attached to the player for getting hurt
  private FPSRigidBodyWalker fPSRigidBodyWalker;
  //Rigid body movement script for the player
  private Transform tr;
  //transform of gameobject, cached
  public Footsteps footS;
  //Footstep script attached to the player
  // variables for use with the standard asset FPS controller scripts
  private UIManager UIM;
  //the UI manager script
  public GameObject suitUpgradeCanvas;
  //the canvas for showing the new suit name and the upgraded speed
  public Material playerMat;
  //the material for the player, replaced when the pickup happens
  public int newWalkSpeed;
  //the value for the increased walk speed to be renabled in the FPS controller scripts
  public int newSpeed;
  //same as above but for run speed
  public int newJumpSpeed;
  //and again but for jump speed
  public int newHeight;
  //this would be for the old height but wasn't used 
  public float healthToAdd;
  //health to add with the item for use with the FPS controller scripts
  public float armorVarforFPS;
  //armor mod for use with the FPS controller scripts
  public bool simpleArmorPiece;
  //if true, the other armor is left as is, only the helmet is increased - a bit of detail for upgrading armor

  // Use this for initialization
  void Start()
  {
    tr = transform;
    //cache the transform
    targetFPSPlayer = Locator.Get<FPSPlayer>();
    //get the fps controller script
    fPSRigidBodyWalker = Locator.Get<FPSRigidBodyWalker>();
    //same for the FPS movement speed script that controls move speeds
    footS = targetFPSPlayer.gameObject.GetComponent<Footsteps>();
    //footstep script
  }
  /// <summary>
  /// The armor bar and text are updated before the checks, so they change even when the pickup is
  /// refused or no player is found.
  /// </summary>
  private void PickUpItem()
  {
    //when picking up the item the script takes the following actions
    UIM = Locator.Get<UIManager>();
    //the UIManager
    UIM.ArmorUIBar.SetActive(true);
    //turn on the right UI for armor
    UIInformationManager.Instance.m_ArmorText.text = "AP: " + armorToAdd;
    //adjust the UI text
    UIM.SetArmor(armorToAdd, armorToAdd);
    //update the UI with the new amount of armor
    if (!targetFPSPlayer)
    {
      return;
    }
    //if the FPS controller isn't there, nothing more is done
    if (!(targetFPSPlayer.hitPoints < targetFPSPlayer.maximumHitPoints) && !(targetFPSPlayer.armorPoints < armorToAdd))
    {
      if (fullSound)
      {
        AudioSource.PlayClipAtPoint(fullSound, tr.position, 0.75f);
      }
      return;
    }
    targetFPSPlayer.HealPlayer(healthToAdd);
    if (pickupSound)
    {
      AudioSource.PlayClipAtPoint(pickupSound, tr.position, 0.75f);
    }
    if (removeOnUse)
    {
      // Destroy takes effect at the end of the frame, so the rest of this method still runs and
      // applies the armor.
      Object.Destroy(gameObject);
    }
    targetFPSPlayer.armorVar = armorVarforFPS;
    //armor variable is set for protection from damage
    targetFPSPlayer.isArmored = true;
    //and the armor is switched on
    targetFPSPlayer.armorPoints = armorToAdd;
    //true armor amount is upgraded 
    targetFPSPlayer.maximumArmorPoints = armorToAdd;
    //as well as the UI maximum
    if (simpleArmorPiece)
    {
      targetFPSPlayer.helmetArmor.SetActive(true);
    }
    // A full suit gets the suit helmet, the new move speeds and the changed footsteps; a simple
    // piece only gets the armor helmet.
    if (!simpleArmorPiece)
    {
      targetFPSPlayer.helmetSuit.SetActive(true);
      fPSRigidBodyWalker.jumpSpeed = this.newJumpSpeed;
      fPSRigidBodyWalker.walkSpeed = newWalkSpeed;
      fPSRigidBodyWalker.sprintSpeed = newSpeed;
      //these constitute a new suit model, so the speed is upgraded
      footS.SetDinoSteps();
    }
  }
  private void OnCollisionEnter(Collision o)
  {
    // Start fills this in; before that, or if no FPSPlayer was found, collisions are ignored.
    if (!targetFPSPlayer)
    {
      return;
    }
    //if attached to the players suit, the height is to low and the pick up doesn't work. This script
    //is meant to be used when there is a chance of the pickup sliding under the player, so it should work from all angles
    if (o.collider.CompareTag("Player"))
    {
      //on collision with another item, if the item is tagged as the player, pickup works
      PickUpItem();
    }
  }
}
