/// <summary>
/// Declares one parameterless method, ResetObject, that each implementing type must supply.
/// </summary>
public interface IPoolableObject
{
	void ResetObject ();
}
