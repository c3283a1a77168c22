/*
 * Pairs a callback delegate with the Unity object that owns it. Callers can check workable before
 * invoking, so a destroyed owner's callback is not run, and isListener finds entries by owner. The
 * non-generic subclass fixes the delegate type to Action.
 */
using System;
using UnityEngine.Events;

namespace TalbevikCor_UL
{
    public class UnityEventListener<T> : object where T : Delegate
    {
        UnityEngine.Object m_listener;
        public UnityEngine.Object listener
        {
            get { return m_listener; }
        }
        public bool workable
        {
            get
            {
                //防止unity无法获取listener已经销毁
                try
                {
                    // Unity's bool conversion is false for null and for a destroyed object; the
                    // catch turns a failing check into false.
                    return listener;
                }
                catch
                {
                    return false;
                }
            }
        }

        public T Invoke
        {
            get
            {
                return Callback;
            }
        }
        public readonly T Callback;
        public UnityEventListener(UnityEngine.Object holder, T action)
        {
            m_listener = holder;
            Callback = action;
        }

        public bool isListener(UnityEngine.Object obj)
        {
            // Casting to object makes this a plain reference comparison instead of Unity's
            // overloaded ==, so an owner still matches itself after it is destroyed.
            return (object)this.m_listener == obj;
        }
    }

    public class UnityEventListener : UnityEventListener<System.Action>
    {
        public UnityEventListener(UnityEngine.Object holder, Action action) : base(holder, action)
        {
        }
    }
}
