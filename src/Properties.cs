/// <summary>
/// Parameter type of CameraMovementScript.StartShake, which is empty and never called.
/// </summary>
public class Properties
{
}
