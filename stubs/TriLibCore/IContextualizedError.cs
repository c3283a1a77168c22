// Stand-in for TriLibCore's IContextualizedError: a failed load, with its context and the exception.
using System;

namespace TriLibCore
{
    public interface IContextualizedError
    {
        object Context { get; }

        Exception GetInnerException();
    }

    internal class ContextualizedError : IContextualizedError
    {
        private readonly Exception inner;

        public ContextualizedError(AssetLoaderContext context, Exception inner)
        {
            Context = context;
            this.inner = inner;
        }

        public object Context { get; }

        public Exception GetInnerException()
        {
            return inner;
        }
    }
}
