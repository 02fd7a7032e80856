using System.Collections.Generic;

/// <summary>
/// 池的基类
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class Pool<T> : IPool<T>
{
    /// <summary>
    /// 缓存池
    /// </summary>
    protected System.Collections.Generic.Stack<T> mCachedStack = new System.Collections.Generic.Stack<T>();

    /// <summary>
    /// 工厂
    /// </summary>
    public IObjectFactory<T> mFactory;

    protected Pool()
    {
    }

    /// <summary>
    /// 获取对象数量
    /// </summary>
    public int CurCount
    {
        get
        {
            return mCachedStack.Count;
        }
    }

    /// <summary>
    /// 分配对象
    /// </summary>
    /// <returns></returns>
    public T Allocate()
    {
        return mCachedStack.Count > 0 ? mCachedStack.Pop() : mFactory.Create();
    }

    /// <summary>
    /// 回池
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public abstract bool Recyle(T obj);
    
}
