// Stand-in for the Unity engine: Assert, checks that log an error when they fail.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        /// <summary>
        /// These checks always run and a failure only logs; Unity's Assert methods are conditional
        /// on UNITY_ASSERTIONS, so builds without that symbol drop them.
        /// </summary>
        private static void Fail(string what, string message)
        {
            Debug.LogError("Assertion failed: " + what + (string.IsNullOrEmpty(message) ? "" : " " + message));
        }

        public static void IsTrue(bool condition) => IsTrue(condition, null);

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
                Fail("Value was False", message);
        }

        public static void IsFalse(bool condition) => IsFalse(condition, null);

        public static void IsFalse(bool condition, string message)
        {
            if (condition)
                Fail("Value was True", message);
        }

        public static void IsNull(Object value) => IsNull(value, null);

        public static void IsNull(Object value, string message)
        {
            if (value != null)
                Fail("Value was not Null", message);
        }

        public static void IsNotNull(Object value) => IsNotNull(value, null);

        public static void IsNotNull(Object value, string message)
        {
            if (value == null)
                Fail("Value was Null", message);
        }

        public static void AreEqual<T>(T expected, T actual) => AreEqual(expected, actual, null);

        public static void AreEqual<T>(T expected, T actual, string message)
        {
            if (!Equals(expected, actual))
                Fail("Values are not equal. Expected: " + expected + " == " + actual, message);
        }
    }
}
