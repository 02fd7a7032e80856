/*
 * Pool whose objects come from a factory delegate. An optional reset callback runs on every
 * return.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 简单物体池
/// </summary>
/// <typeparam name="T"></typeparam>
public class SimpleObjectPool<T> : Pool<T>
{
    System.Action<T> mResetMethd;
    
    public SimpleObjectPool(System.Func<T> factoryMethod, System.Action<T> resetMethd = null )
    {
        mFactory = new CustomObjectFactory<T>( factoryMethod );
        mResetMethd = resetMethd;
    }

    /// <summary>
    /// 回池
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Recyle( T obj )
    {
        if (mResetMethd != null)
        {
            mResetMethd(obj);
        }

        //push 的问题，已经在池的对象，又开启回池，导致一个物体放了两次，可以采用柔性检验机制，或者开关，
        if (!mCachedStack.Contains(obj))
        {
            // Stack.Contains is a linear scan. It keeps an object recycled twice from being cached
            // twice, though the reset callback still runs each time.
            mCachedStack.Push(obj);
        }
        return true;
    }
   
    /// <summary>
    /// 一次分配多个对象
    /// </summary>
    /// <param name="count">分配数量</param>
    /// <returns></returns>
    public List<T> Allocate(int count)
    {
        // Pops cached objects first and creates the rest. A count of 0 or less returns an empty
        // list.
        List<T> r = new List<T>();
        for (int i = 0; i < count; i++)
        {
            T t = mCachedStack.Count > 0 ? mCachedStack.Pop() : mFactory.Create();
            r.Add(t);
        }
        return r;
    }
}
