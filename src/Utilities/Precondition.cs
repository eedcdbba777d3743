using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Linq.Expressions;
using AssertionConditionType = Aldevel.DynamicsPlugins.Utilities.AssertionConditionType;

namespace Aldevel.DynamicsPlugins.Utilities
{
    /// <summary>
    /// Precondition checking utility.
    /// </summary>
    public static class Precondition
    {
        #region Const Fields.
        private const string UNKNOWN_PARAM_NAME = "UNKNOWN";
        private const string PRECONDITION_PREFIX_MSG = "Precondition failed";
        private const string ARG_NULL_EXCEPTION_MSG_FORMAT = "{0}: The parameter '{1}' must not be null";
        private const string EMPTY_STRING_EXCEPTION_MSG_FORMAT = "The parameter '{0}' must not be an empty string";
        private const string EMPTY_COLLECTION_EXCEPTION_MSG_FORMAT = "The collection '{0}' must contain at least one element";
        private const string INSTANCEOF_EXCEPTION_MSG_FORMAT = "The parameter '{0}' is of type '{1}' when type '{2}' was expected.";
        #endregion Const Fields.

        #region Public Methods.

        /// <summary>
        /// Checks that a condition is true.
        /// </summary>
        /// <param name="p_Condition">Condition for this check <literal>true</literal> will continue, <literal>false</literal> an argument exception is raised.</param>
        /// <param name="p_ConditionInfo">Information about the condition provided for logging purposes</param>   
        /// <exception cref="ArgumentException">If <paramref name="p_Condition"/> equals <c>false</c>.</exception>
        [AssertionMethod]
        public static void IsTrue([AssertionCondition(AssertionConditionType.IS_TRUE)] bool p_Condition, string p_ConditionInfo)
        {
            if (!p_Condition)
            {
                // The message is passed as the exception text with an empty parameter name, giving
                // "Precondition failed: " followed by the condition info.
                RaiseArgumentException(p_ConditionInfo, string.Empty);
            }
        }

        /// <summary>
        /// Checks that a condition is false.
        /// </summary>
        /// <param name="p_Condition">Condition for this check <literal>false</literal> will continue, <literal>true</literal> an argument exception is raised.</param>
        /// <param name="p_ConditionInfo">Information about the condition provided for logging purposes.</param>
        /// <exception cref="ArgumentException">If <paramref name="p_Condition"/> equals <c>true</c>.</exception>
        public static void IsFalse(bool p_Condition, string p_ConditionInfo)
        {
            if (p_Condition)
            {
                RaiseArgumentException(p_ConditionInfo, string.Empty);
            }
        }

        /// <summary>
        /// Checks a parameter with a precondition that it is not null, and raises an exception if the check fails.
        /// </summary>
        /// <param name="p_Parameter">Parameter to check.</param>
        /// <param name="p_ParameterName">Name of the parameter to check.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="p_Parameter"/> is null.</exception>
        [AssertionMethod]
        public static void NotNull(
            [AssertionCondition(AssertionConditionType.IS_NOT_NULL)]
        object p_Parameter,
        string p_ParameterName)
        {
            if (p_Parameter == null)
            {
                // A null or empty name is reported as "UNKNOWN" so the exception always names a
                // parameter.
                string parameterName = !string.IsNullOrEmpty(p_ParameterName) ? p_ParameterName : UNKNOWN_PARAM_NAME;
                string message = string.Format(ARG_NULL_EXCEPTION_MSG_FORMAT, PRECONDITION_PREFIX_MSG, parameterName);
                throw new ArgumentNullException(parameterName, message);
            }
        }

        /// <summary>
        /// Checks a parameter with a precondition that it is not null, and raises an exception if the check fails.
        /// Should use this method to avoid transforming lambda expressions into closure.
        /// </summary>
        /// <param name="p_Parameter">Parameter to check.</param>
        /// <param name="p_ParameterExpression">Expression of the parameter to check.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="p_Parameter"/> is null.</exception>
        [AssertionMethod]
        public static void NotNull([AssertionCondition(AssertionConditionType.IS_NOT_NULL)] object p_Parameter, Func<Expression<Func<object>>> p_ParameterExpression)
        {
            // The expression factory is only invoked on failure, so the successful path builds no
            // expression tree.
            if (p_Parameter == null)
            {
                var parameterName = ExtractParameterNameFromExpression(p_ParameterExpression);
                NotNull(p_Parameter, parameterName);
            }
        }

        /// <summary>
        /// Checks a string parameter with a precondition that it is neither null nor empty, and raises an exception if the check fails.
        /// </summary>
        /// <param name="p_Parameter">String parameter to check.</param>
        /// <param name="p_ParameterName">Name of the parameter to check.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="p_Parameter"/> is null.</exception>
        /// <exception cref="ArgumentException">If <paramref name="p_Parameter"/> is empty.</exception>
        public static void NotEmpty(string p_Parameter, string p_ParameterName)
        {
            if (p_Parameter == null)
            {
                // This call always throws for null, so the empty check below is reached only with
                // a non-null string.
                NotNull(p_Parameter, p_ParameterName);
            }

            // Only the exact empty string fails; whitespace-only strings pass.
            if (p_Parameter == string.Empty)
            {
                string parameterName = !string.IsNullOrEmpty(p_ParameterName) ? p_ParameterName : UNKNOWN_PARAM_NAME;
                RaiseArgumentException(string.Format(EMPTY_STRING_EXCEPTION_MSG_FORMAT, parameterName), parameterName);
            }
        }

        /// <summary>
        /// Checks a string parameter with a precondition that it is neither null nor empty, and raises an exception if the check fails.
        /// Should use this method to avoid transforming lambda expressions into closure.
        /// </summary>
        /// <param name="p_Parameter">String parameter to check.</param>
        /// <param name="p_ParameterExpression">Expression of the parameter to check.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="p_Parameter"/> is null.</exception>
        /// <exception cref="ArgumentException">If <paramref name="p_Parameter"/> is empty.</exception>
        public static void NotEmpty(string p_Parameter, Func<Expression<Func<object>>> p_ParameterExpression)
        {
            // Null and empty both go to the name-based overload, which tells them apart and throws
            // the matching exception type.
            if (string.IsNullOrEmpty(p_Parameter))
            {
                var parameterName = ExtractParameterNameFromExpression(p_ParameterExpression);
                NotEmpty(p_Parameter, parameterName);
            }
        }

        /// <summary>
        /// Checks a collection parameter with a precondition that it is neither null nor empty, and raises an exception if the check fails.
        /// </summary>
        /// <param name="p_Parameter">Collection parameter to check.</param>
        /// <param name="p_ParameterName">Name of the parameter to check.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="p_Parameter"/> is null.</exception>
        /// <exception cref="ArgumentException">If <paramref name="p_Parameter"/> is empty.</exception>
        public static void NotEmpty(ICollection p_Parameter, string p_ParameterName)
        {
            if (p_Parameter == null)
            {
                NotNull(p_Parameter, p_ParameterName);
            }

            // Reached only with a non-null collection, since the null branch above always throws.
            if (p_Parameter.Count <= 0)
            {
                string parameterName = !string.IsNullOrEmpty(p_ParameterName) ? p_ParameterName : UNKNOWN_PARAM_NAME;
                RaiseArgumentException(string.Format(EMPTY_COLLECTION_EXCEPTION_MSG_FORMAT, parameterName), parameterName);
            }
        }

        /// <summary>
        /// Checks a collection parameter with a precondition that it is neither null nor empty, and raises an exception if the check fails.
        /// Should use this method to avoid transforming lambda expressions into closure.
        /// </summary>
        /// <param name="p_Parameter">Collection to check.</param>
        /// <param name="p_ParameterExpression">Expression of the parameter to check.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="p_Parameter"/> is null.</exception>
        /// <exception cref="ArgumentException">If <paramref name="p_Parameter"/> is empty.</exception>
        public static void NotEmpty(ICollection p_Parameter, Func<Expression<Func<object>>> p_ParameterExpression)
        {
            if (p_Parameter == null
                || p_Parameter.Count <= 0)
            {
                var parameterName = ExtractParameterNameFromExpression(p_ParameterExpression);
                NotEmpty(p_Parameter, parameterName);
            }
        }

        /// <summary>
        /// Checks an enumerable parameter with a precondition that it has one or more items, and raises an exception if the check fails.
        /// </summary>
        /// <typeparam name="T">Generic type of objects contained in the enumerable.</typeparam>
        /// <param name="p_Parameter">Enumerable parameter to check.</param>
        /// <param name="p_ParameterName">Name of the parameter to check.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="p_Parameter"/> is null.</exception>
        /// <exception cref="ArgumentException">If <paramref name="p_Parameter"/> is empty.</exception>
        public static void EnumerableNotEmpty<T>(IEnumerable<T> p_Parameter, string p_ParameterName)
        {
            if (p_Parameter == null)
            {
                NotNull(p_Parameter, p_ParameterName);
            }

            // Any() enumerates the first item, so a lazy sequence is partly evaluated and may be
            // run again by the caller.
            if (!p_Parameter.Any())
            {
                string parameterName = !string.IsNullOrEmpty(p_ParameterName) ? p_ParameterName : UNKNOWN_PARAM_NAME;
                RaiseArgumentException(string.Format(EMPTY_COLLECTION_EXCEPTION_MSG_FORMAT, parameterName), parameterName);
            }
        }

        /// <summary>
        /// Checks an enumerable parameter with a precondition that it has one or more items, and raises an exception if the check fails.
        /// Should use this method to avoid transforming lambda expressions into closure.
        /// </summary>
        /// <typeparam name="T">Generic type of objects contained in the enumerable.</typeparam>
        /// <param name="p_Parameter">Enumerable parameter to check.</param>
        /// <param name="p_ParameterExpression">Expression of the parameter to check.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="p_Parameter"/> is null.</exception>
        /// <exception cref="ArgumentException">If <paramref name="p_Parameter"/> is empty.</exception>
        public static void EnumerableNotEmpty<T>(IEnumerable<T> p_Parameter, Func<Expression<Func<object>>> p_ParameterExpression)
        {
            if (p_Parameter == null
                || !p_Parameter.Any())
            {
                var parameterName = ExtractParameterNameFromExpression(p_ParameterExpression);
                EnumerableNotEmpty(p_Parameter, parameterName);
            }
        }

        /// <summary>
        /// Checks a parameter with a precondition that it is an instance of a certain type, and raises an exception if the check fails.
        /// </summary>
        /// <typeparam name="TExpected">Expected type of the <paramref name="p_Parameter"/>.</typeparam>
        /// <param name="p_Parameter">Instance to check.</param>
        /// <param name="p_ParameterName">Name of the parameter to check.</param>
        /// <exception cref="ArgumentException">If <typeparamref name="TExpected"/> is null or not a subtype of <paramref name="p_Parameter"/>.</exception>
        /// <example>
        /// This sample shows how to call the <see cref="InstanceOf{TExpected}"/> method.
        /// <code>
        /// public static void ExecuteOdbcCommand(IDbCommand p_Command)
        /// {
        ///     Precondition.InstanceOf&lt;OdbcCommand&gt; ( p_Command, "p_Command" );
        /// }
        /// </code>
        /// </example>
        public static void InstanceOf<TExpected>(object p_Parameter, string p_ParameterName)
        {
            // A null parameter always fails, because "is" is false for null, and is reported with
            // the type name "null".
            if (!(p_Parameter is TExpected))
            {
                string parameterName = !string.IsNullOrEmpty(p_ParameterName) ? p_ParameterName : UNKNOWN_PARAM_NAME;
                string actualTypeName = p_Parameter != null ? p_Parameter.GetType().FullName : "null";
                RaiseArgumentException(string.Format(INSTANCEOF_EXCEPTION_MSG_FORMAT, parameterName, actualTypeName, typeof(TExpected).FullName), parameterName);
            }
        }

        /// <summary>
        /// Checks a parameter with a precondition that it is an instance of a certain type, and raises an exception if the check fails.
        /// </summary>
        /// <typeparam name="TExpected">Expected type of the <paramref name="p_Parameter"/>.</typeparam>
        /// <param name="p_Parameter">Instance to check.</param>
        /// <param name="p_ParameterExpression">Name of the parameter to check.</param>
        /// <exception cref="ArgumentException">If <typeparamref name="TExpected"/> is null or not a subtype of <paramref name="p_Parameter"/>.</exception>
        /// <example>
        /// This sample shows how to call the <see cref="InstanceOf{TExpected}"/> method.
        /// <code>
        /// public static void ExecuteOdbcCommand(IDbCommand p_Command)
        /// {
        ///     Precondition.InstanceOf&lt;OdbcCommand&gt; ( p_Command, "p_Command" );
        /// }
        /// </code>
        /// </example>
        public static void InstanceOf<TExpected>(object p_Parameter, Func<Expression<Func<object>>> p_ParameterExpression)
        {
            if (!(p_Parameter is TExpected))
            {
                var parameterName = ExtractParameterNameFromExpression(p_ParameterExpression);
                InstanceOf<TExpected>(p_Parameter, parameterName);
            }
        }
        #endregion Public Methods.

        #region Private Methods.
        private static void RaiseArgumentException(string p_Message, string p_ParameterName)
        {
            string errorMessage = PRECONDITION_PREFIX_MSG;
            // With an empty message the exception text is just the prefix.
            if (!string.IsNullOrEmpty(p_Message))
            {
                errorMessage += ": " + p_Message;
            }
            throw new ArgumentException(errorMessage, p_ParameterName);
        }

        private static string ExtractParameterNameFromExpression(Func<Expression<Func<object>>> p_ParameterExpression)
        {
            try
            {
                // The expression must be a plain member access such as () => p_Uri; a captured
                // local or parameter shows up as a member of the closure class, so its name is
                // read here. Any other shape falls back to "UNKNOWN".
                return ((MemberExpression)p_ParameterExpression().Body).Member.Name;
            }
            catch (Exception)
            {
                return UNKNOWN_PARAM_NAME;
            }
        }
        #endregion Private Methods.
    }
}
