// Stand-in for the WinDev 14 .NET runtime class CClasseWDL (WD140NET2.dll), a host program that can't be had
// here: it loads no WDL library and runs no WinDev procedure. It keeps the call that is being prepared, so
// that WL's proxy runs through; a call returns no value.
using System;
using System.Collections.Generic;

namespace WD140NET2
{
    public static class CClasseWDL
    {
        private static readonly List<string> libraries = new List<string>();
        private static readonly List<object> parameters = new List<object>();

        /// <summary>Registers a WDL library and returns its identifier.</summary>
        public static int nInitWDL(string path, string library, int options, int identifier)
        {
            libraries.Add(System.IO.Path.Combine(path, library));
            return libraries.Count;
        }

        public static void PrepareAppel()
        {
            parameters.Clear();
        }

        public static void AddParam(object value)
        {
            parameters.Add(value);
        }

        /// <summary>Without the WinDev runtime no procedure runs: the call is refused for an unknown library.</summary>
        public static void AppelMethodeStatique(int identifier, long procedure, uint flags, int options)
        {
            if (identifier < 1 || identifier > libraries.Count)
                throw new InvalidOperationException("WDL library not loaded: " + identifier);
        }

        public static object pGetReturnedValue(Type type)
        {
            return null;
        }
    }
}
