/*
 * Maps a type's short name to a query handler. Only TelvarelAssetInfo is registered; GetHandler
 * returns null for other types or when the stored handler isn't IQueryHandler<T>.
 */
using System;
using System.Collections.Generic;
using Vision.MovieDirector;

public class QueryFactoryNet
{
    Dictionary<string, object> handlers = new Dictionary<string, object>();
    public QueryFactoryNet()
    {
        handlers.Add(nameof(TelvarelAssetInfo), new QueryHandlerTelvarel3DFiles());
    }

    public IQueryHandler<T> GetHandler<T>()
    {
        Type info = typeof(T);
        if (handlers.ContainsKey(info.Name))
        {
            return handlers[info.Name] as IQueryHandler<T>;
        }
        return null;
    }
}
