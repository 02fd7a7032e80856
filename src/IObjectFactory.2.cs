/// <summary>
/// Contracts for an object factory and for a pool that hands out instances and takes them back,
/// with Recyle returning a bool.
/// </summary>
public interface IObjectFactory<T>
{
    T Create();
}

interface IPool<T>
{
    T Allocate();
    bool Recyle(T obj);
}
