/*
 * Keeps a string-keyed registry of IFileHandleFactory objects. RegisterFactory adds a key or
 * replaces its factory, GetFactory returns null for a key never registered, and the indexer throws
 * KeyNotFoundException for one.
 */
using System.Collections.Generic;
using UnityEngine;

public class FileHandleFactoryUtil
{
    Dictionary<string, IFileHandleFactory> m_map;
    public IFileHandleFactory this[string key]
    {
        get 
        {
            return m_map[key];
        }
    }

    public FileHandleFactoryUtil()
    {
        m_map = new Dictionary<string, IFileHandleFactory>();
    }
    public IFileHandleFactory GetFactory(string match)
    {
        if (m_map.ContainsKey(match))
        {
            return this[match];
        }
        return null;
    }

    public void RegisterFactory(string pat, IFileHandleFactory factory)
    {
        if (!m_map.ContainsKey(pat))
        {
            m_map.Add(pat, null);
        }
        m_map[pat] = factory;
    }
}
