// Stand-in for the Parse SDK's ParseObject: one object of a class on the game's Parse server. The
// server cannot be had, so the objects live in an in-memory store, which only tests fill.
using System;
using System.Collections.Generic;

namespace Parse
{
    public class ParseObject
    {
        static readonly List<ParseObject> store = new List<ParseObject>();

        // While true, every query fails (as when the server cannot be reached).
        public static bool FailQueriesForTest;

        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ParseObject(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; private set; }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        // The value under key as a T; a missing key throws KeyNotFoundException.
        public T Get<T>(string key)
        {
            return (T)values[key];
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }

        // Keeps obj in the store, as if saved on the server.
        public static void StoreForTest(ParseObject obj)
        {
            lock (store) store.Add(obj);
        }

        // Empties the store; queries succeed again.
        public static void ClearForTest()
        {
            lock (store) store.Clear();
            FailQueriesForTest = false;
        }

        internal static List<ParseObject> StoredOfClass(string className)
        {
            lock (store) return store.FindAll(o => o.ClassName == className);
        }
    }

    // Stand-in for the Parse SDK's ParseException: a request to the server failed.
    public class ParseException : Exception
    {
        public ParseException(string message) : base(message) { }
    }
}
