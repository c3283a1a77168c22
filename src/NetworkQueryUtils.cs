/*
 * Runs a keyword search through the handler a shared QueryFactoryNet picks for result type T.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TalbevikCor;
using Vision.MovieDirector;

public class NetworkQueryUtils
{
    static QueryFactoryNet factory = new QueryFactoryNet();

    internal static void Query<T>(string keyword, string type, Action<T[]> callback)
    {
        factory.GetHandler<T>().Query(keyword, callback);
    }
}
