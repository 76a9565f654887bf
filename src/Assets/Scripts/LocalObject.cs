/// <summary>
/// Empty MonoBehaviour with no fields or methods; it adds no behaviour.
/// </summary>
public class LocalObject: UnityEngine.MonoBehaviour
{
}
