/// <summary>
/// Interface for types that copy their state from another T instance.
/// </summary>
public interface ICopyConstructible<T>
{
	void CopyFrom(T source);
}
