/// <summary>
/// The status that the server's answers carry; success answers carry 1.
/// </summary>
public enum RESPONSE
{
    SUCESS = 1
}
