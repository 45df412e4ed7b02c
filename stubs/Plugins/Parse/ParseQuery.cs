// Stand-in for the Parse SDK's ParseQuery: a query for the objects of one class on the server (the
// in-memory store of ParseObject). As a real server does, it answers a moment later, on another
// thread, never inside the call.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseQuery<T> where T : ParseObject
    {
        const int AnswerDelayMilliseconds = 20;

        readonly string className;

        internal ParseQuery(string className)
        {
            this.className = className;
        }

        // The stored objects of the class; a faulted task while ParseObject.FailQueriesForTest is set.
        public Task<IEnumerable<T>> FindAsync()
        {
            bool fail = ParseObject.FailQueriesForTest;
            List<T> found = new List<T>();
            foreach (ParseObject obj in ParseObject.StoredOfClass(className))
            {
                if (obj is T) found.Add((T)obj);
            }
            return Task.Delay(AnswerDelayMilliseconds).ContinueWith<IEnumerable<T>>(delay =>
            {
                if (fail) throw new ParseException("The Parse server could not be reached.");
                return found;
            }, TaskScheduler.Default);
        }
    }
}
