// Stand-in for UnTest's Assert, which the game's config and integration tests (001_Assets/src/Tests)
// call: a failed check throws an AssertException. Written for this project from the game's calls; not UnTest's code.
using System;
using System.Collections.Generic;

namespace UnTest
{
    public class AssertException : Exception
    {
        public AssertException(string message) : base(message) { }
    }

    public static class Assert
    {
        public static void IsTrue(bool condition)
        {
            if (!condition) throw new AssertException("Expected true, was false");
        }

        public static void IsEqual<T>(T expected, T actual)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
                throw new AssertException("Expected " + expected + ", was " + actual);
        }
    }
}
