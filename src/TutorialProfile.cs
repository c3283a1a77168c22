/*
 * A ScriptableObject asset of tutorial step records that exposes its serialized list through
 * IList, so it can be edited in the inspector and used like a list in code. Every member forwards
 * straight to m_list, keeping List's indexing, equality and exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Tutorial Profile(引导配置)")]
public class TutorialProfile : ScriptableObject, IList<TutorialCreateData>
{
    [SerializeField]
    private List<TutorialCreateData> m_list = new List<TutorialCreateData>();

    public TutorialCreateData this[int index] { get => m_list[index]; set => m_list[index] = value; }

    public int Count => m_list.Count;

    public bool IsReadOnly => false;

    public void Add(TutorialCreateData item)
    {
        m_list.Add(item);
    }

    public void Clear()
    {
        m_list.Clear();
    }

    public bool Contains(TutorialCreateData item)
    {
        return m_list.Contains(item);
    }

    public void CopyTo(TutorialCreateData[] array, int arrayIndex)
    {
        m_list.CopyTo(array, arrayIndex);
    }

    public IEnumerator<TutorialCreateData> GetEnumerator()
    {
        return m_list.GetEnumerator();
    }

    public int IndexOf(TutorialCreateData item)
    {
        return m_list.IndexOf(item);
    }

    public void Insert(int index, TutorialCreateData item)
    {
        m_list.Insert(index, item);
    }

    public bool Remove(TutorialCreateData item)
    {
        return m_list.Remove(item);
    }

    public void RemoveAt(int index)
    {
        m_list.RemoveAt(index);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return m_list.GetEnumerator();
    }
}
