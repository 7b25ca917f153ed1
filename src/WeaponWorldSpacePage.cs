/*
 * Shows a row of weapons as a world-space carousel. The selected weapon sits at the origin with
 * the diffuse material, and its direct neighbours sit at plus or minus spacing with the
 * transparent material, while all others are hidden. A swipe starts a coroutine that slides the
 * affected weapons one slot each frame, then moves the index and raises onWeaponSelected. Set lays
 * out the row at once and also raises the event. isScrolling blocks further swipes until a slide
 * ends.
 */
using UnityEngine;
using System.Collections;

public class WeaponWorldSpacePage : MonoBehaviour 
{
    /// <summary>
    /// Raised with the new selection by Set and at the end of each slide.
    /// </summary>
    public delegate void OnWeaponSelected(UIWeapon selected);
    public OnWeaponSelected onWeaponSelected;

	[SerializeField]
	private int selectedWeaponIndex;

	[SerializeField]
	private float scrollTime;

	[SerializeField]
	private Vector3 spacing;

	[SerializeField]
	private Material diffuse;

	[SerializeField]
	private Material transparent;

	[SerializeField]
	private UISwipe swipe;

	[SerializeField]
	private UIWeapon[] weapon;

	private bool isScrolling;

	public int Count { get { return weapon.Length; } }

	public UIWeapon[] WeaponUpgrade { get { return weapon; } }

	public int SelectedWeaponIndex { get { return selectedWeaponIndex; } }

	public UIWeapon Selected
	{
		// No range check here; it relies on selectedWeaponIndex having been clamped by Set or kept
		// in range by the scroll guards.
		get { return WeaponUpgrade[selectedWeaponIndex]; }
	}

    /// <summary>
    /// Lays out the carousel first, so the upgrade screen receives the correct initial selection.
    /// The screen then hears of each later selection too.
    /// </summary>
    private void Start()
    {
		// Set runs before the screen subscribes, so the screen gets the first selection from the
		// direct call below rather than from the event.
		Set ();
        UIWeaponUpgradeScreen screen = Locator.Get<UIWeaponUpgradeScreen>();
        screen.UpdateSelectedWeapon(Selected);
        onWeaponSelected += screen.UpdateSelectedWeapon;
	}

    private void HandleSwipeLeft ()
    {
		// A left swipe moves to the next higher index, so it needs a weapon to the right; for
		// example, index 2 of 5 becomes 3.
		if (isScrolling || !IndexUtility.Right (weapon, selectedWeaponIndex)) 
		{
			return;
		}

		StartCoroutine (IE_ScrollLeft ());
	}

    private void HandleSwipeRight ()
    {
		// A right swipe moves to the next lower index, so it needs a weapon to the left.
		if (isScrolling || !IndexUtility.Left (weapon, selectedWeaponIndex)) 
		{
			return;
		}
		StartCoroutine (IE_ScrollRight ());
	}

    private void OnEnable()
    {
		// Subscribed here and removed in OnDisable, so a disabled page ignores swipes and
		// re-enabling never doubles a handler.
		swipe.onSwipeLeft += HandleSwipeLeft;
		swipe.onSwipeRight += HandleSwipeRight;
	}

    private void OnDisable()
    {
		swipe.onSwipeLeft -= HandleSwipeLeft;
		swipe.onSwipeRight -= HandleSwipeRight;
	}

    public void Set() 
	{
		selectedWeaponIndex = IndexUtility.Clamp (weapon, selectedWeaponIndex);
		for (int i = 0; i < weapon.Length; i++) 
		{
			// Every weapon gets ActiveLock and is hidden; the three calls below then show only the
			// center and its neighbours.
			weapon [i].ActiveLock ();
			weapon [i].SetActive (false);
		}

		SetCenterWeapon ();
		SetLeftWeapon ();
		SetRightWeapon ();

		if (onWeaponSelected != null)
			onWeaponSelected (weapon [selectedWeaponIndex]);
	}

    public void SetCenterWeapon() 
	{
		LocalPosition (selectedWeaponIndex, Vector3.zero);
		SetDiffuse (Selected);
		Selected.SetActive (true);

	}

    public void SetLeftWeapon() 
	{
		if (IndexUtility.Left (weapon, selectedWeaponIndex)) 
		{
			int leftWeaponIndex = selectedWeaponIndex - 1;
			SetTransparent (weapon [leftWeaponIndex]);
			weapon [leftWeaponIndex].SetActive (true);
			// Neighbours sit behind the center on z; with spacing (2, 0, 1), left is at (-2, 0,
			// -1) and right at (2, 0, -1).
			LocalPosition (leftWeaponIndex, new Vector3 (-spacing.x, spacing.y, -spacing.z));
		}
	}


    public void SetRightWeapon() 
	{
		if (IndexUtility.Right (weapon, selectedWeaponIndex)) 
		{
			int rightWeaponIndex = selectedWeaponIndex + 1;
			SetTransparent (weapon [rightWeaponIndex]);
			weapon [rightWeaponIndex].SetActive (true);
			LocalPosition (rightWeaponIndex, new Vector3 (spacing.x, spacing.y, -spacing.z));
		}
	}

    public void MoveLeft() 
	{
		// Jumps without animation and stops at 0, so index 0 stays 0.
		selectedWeaponIndex = Mathf.Max (selectedWeaponIndex - 1, 0);
		Set ();
	}

    public void MoveRight() 
	{
		selectedWeaponIndex = Mathf.Min (selectedWeaponIndex + 1, IndexUtility.Last( weapon));
		Set();    
	}

    public void SetTransparent(UIWeapon value) 
	{
		value.SetMaterial (transparent);
    }

    public void SetDiffuse(UIWeapon value) 
	{
		value.SetMaterial (diffuse);	
	}

    public Vector3 LocalPosition(int i) 
	{
		return weapon [i].localPosition;
	}

    public void LocalPosition (int i, Vector3 value)
	{ 
		weapon [i].localPosition = value;
	}

    public void LocalPosition (int i, float x, float y, float z)
	{
		weapon [i].localPosition = new Vector3 (x, y, z);
	}

    public void Move(int i,Vector3 target) 
	{
		// MoveTowards advances Time.deltaTime / scrollTime units per frame, so scrollTime sets
		// speed, not duration; with scrollTime 0.5 a distance of 1 takes 0.5 seconds.
		LocalPosition (i,Vector3.MoveTowards (LocalPosition (i), target, Time.deltaTime / scrollTime));
	}

    public void Move(UIWeapon value, Vector3 target) 
	{
		value.localPosition = Vector3.MoveTowards (value.localPosition, target, Time.deltaTime / scrollTime);
	}

    IEnumerator IE_ScrollLeft() 
	{ 
		isScrolling = true;

		// The local copy shadows the field and keeps the starting index fixed while the field may
		// be read elsewhere during the slide.
		int selectedWeaponIndex = this.selectedWeaponIndex;

		UIWeapon leftWeapon = IndexUtility.Left (weapon, selectedWeaponIndex) ? weapon[selectedWeaponIndex - 1] : null;
		UIWeapon centerWeapon = Selected;
		// Indexed without a check because HandleSwipeLeft only starts this when a right neighbour
		// exists.
		UIWeapon rightWeapon = weapon [selectedWeaponIndex + 1];
		UIWeapon farRightWeapon = IndexUtility.Right (weapon, selectedWeaponIndex, 2) ? weapon [selectedWeaponIndex + 2] : null;

		// A weapon two steps right exists only when that index is in range; it starts one slot
		// beyond the visible row and slides in.
		if (farRightWeapon)
        {
			farRightWeapon.localPosition = new Vector3 (spacing.x * 2, spacing.y, -spacing.z);
			farRightWeapon.SetActive(true);
		}

		// The incoming weapon turns diffuse at the start, while the outgoing center turns
		// transparent only when the slide ends.
		SetDiffuse(rightWeapon);

		// The loop ends when the right weapon lands exactly on zero, which MoveTowards guarantees.
		// The right weapon travels at least spacing.x and every other weapon travels at most that
		// far, so all of them are in place by then.
		do 
		{ 
            if (leftWeapon)
            {
				Move(leftWeapon, new Vector3(-spacing.x * 2, spacing.y, -spacing.z));
			}
			Move(centerWeapon, new Vector3(-spacing.x, spacing.y, -spacing.z));
			Move(rightWeapon, Vector3.zero);
            if (farRightWeapon)
            {
				Move(farRightWeapon, new Vector3(spacing.x, spacing.y, -spacing.z));
			}
			yield return null; 
		} while(rightWeapon.localPosition != Vector3.zero);

		SetTransparent (centerWeapon);

        // The old left weapon is now two slots away and is hidden.
        if (leftWeapon)
        {
			leftWeapon.SetActive(false);
		}
		this.selectedWeaponIndex = Mathf.Min (selectedWeaponIndex + 1, weapon.Length);	
		isScrolling = false;

		// Raised after isScrolling is cleared, so a handler can start a new scroll.
		if (onWeaponSelected != null)
			onWeaponSelected (Selected);
	}

    /// <summary>
    /// Mirror of IE_ScrollLeft toward the lower index, with left and right swapped.
    /// </summary>
    IEnumerator IE_ScrollRight() 
	{
		isScrolling = true;

		int selectedWeaponIndex = this.selectedWeaponIndex;

		UIWeapon rightWeapon = IndexUtility.Right (weapon, selectedWeaponIndex) ? weapon[selectedWeaponIndex + 1] : null;
        UIWeapon centerWeapon = Selected;
		// Indexed without a check because HandleSwipeRight only starts this when a left neighbour
		// exists.
		UIWeapon leftWeapon = weapon [selectedWeaponIndex - 1];
		UIWeapon farLeftWeapon = IndexUtility.Left (weapon, selectedWeaponIndex, 2) ? weapon [selectedWeaponIndex - 2] : null;

        if (farLeftWeapon)
        {
			farLeftWeapon.localPosition = new Vector3(-spacing.x * 2, spacing.y, -spacing.z);
			farLeftWeapon.SetActive(true);
		}

		SetDiffuse(leftWeapon);

		do 
		{ 
			if (rightWeapon) 
            {
                Move (rightWeapon, new Vector3 (spacing.x * 2, spacing.y, -spacing.z));
			}
			Move (centerWeapon, new Vector3 (spacing.x, spacing.y, -spacing.z));
			Move (leftWeapon, Vector3.zero);
            if (farLeftWeapon)
            {
				Move (farLeftWeapon, new Vector3 (-spacing.x, spacing.y, -spacing.z));
			}
			yield return null; 
		} while(leftWeapon.localPosition != Vector3.zero);

		SetTransparent (centerWeapon);

		// The old right weapon is now two slots away and is hidden.
		if (rightWeapon) rightWeapon.SetActive (false);
		this.selectedWeaponIndex = Mathf.Min (selectedWeaponIndex - 1, weapon.Length);	
		isScrolling = false;

		if (onWeaponSelected != null)
			onWeaponSelected (Selected);
	}
}
