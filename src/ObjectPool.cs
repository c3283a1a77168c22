/*
 * Stack-based pool: Use pops and reactivates a returned instance, or calls Craetor when the stack
 * is empty, then calls OnFetch. Return deactivates the object, calls OnReturn and pushes it.
 * Craetor must be set before the first Use on an empty pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class ObjectPool<T> where T: PoolObject {

    Stack<T> pool = new Stack<T>();

    public Func<T> Craetor;
    public T Use() {
        if (pool.Count > 0) {
            T ret = pool.Pop();
            ret.gameObject.SetActive(true);
            ret.OnFetch();
            return ret;
        } else {
            T go = Craetor();
            go.OnFetch();
            return go;
        }
    }

    public void Return(T go) {
        go.gameObject.SetActive(false);
        go.OnReturn();
        pool.Push(go);
    }
}
abstract class PoolObject : MonoBehaviour, IPoolObject {
    public virtual void OnFetch() {

    }

    public virtual void OnReturn() {

    }
}
