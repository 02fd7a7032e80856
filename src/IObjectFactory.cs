using System;

/// <summary>
/// 对象工厂
/// </summary>
/// <typeparam name="T"></typeparam>
public interface IObjectFactory<T>
{
    T Create();
}

/// <summary>
///  自定义对象工厂
/// </summary>
/// <typeparam name="T"></typeparam>
public class CustomObjectFactory<T> : IObjectFactory<T>
{
    System.Func<T> mFactoryMethod;

    public CustomObjectFactory( System.Func<T> factoryMethod )
    {
        mFactoryMethod = factoryMethod;
    }

    #region IObjectFactory<T> Members

    public T Create()
    {
        return mFactoryMethod();
    }
    #endregion
}

/// <summary>
/// Contracts for an object factory and for a pool that hands out instances and takes them back,
/// with Recyle returning a bool.
/// </summary>
interface IPool<T>
{
    T Allocate();
    bool Recyle(T obj);
}
