/// <summary>Base of the framework's plain data objects.</summary>
public class ACEObject
{
}
