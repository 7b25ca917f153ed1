/// <summary>
/// A screen the back button can close. RemovePopup closes it the way its own close button does.
/// </summary>
public interface IPopup
{
    void RemovePopup();
}
