/// <summary>
/// The tabs of the group panel.
/// </summary>
public enum TAB_NAME
{
    MY_GROUP,
    EXISTING_GROUP
}
