using System;
using Aldevel.DynamicsPlugins.Exceptions;
using Microsoft.Xrm.Sdk;

namespace Aldevel.DynamicsPlugins
{
    /// <summary>
    /// Defines an abstract plugin.
    /// </summary>
    public abstract class AbstractPlugin
    {
        /// <summary>
        /// Executes the specified action and adds custom tracing on exceptions.
        /// </summary>
        /// <param name="p_ExecuteAction">The action to execute.</param>
        /// <param name="p_Service">The Dynamics 365 service.</param>
        /// <param name="p_TracingService">The tracing service.</param>
        protected void Execute(Action p_ExecuteAction, IOrganizationService p_Service, ITracingService p_TracingService)
        {
            // Every exception from the action, including ones already of type
            // InvalidPluginExecutionException, is traced and rewrapped so the platform gets a
            // single plugin failure type with the original kept as the inner exception.
            try
            {
                p_ExecuteAction();
            }
            catch (Exception ex)
            {
                // Only the message of the outer exception goes into the trace and the new message;
                // inner exception details stay on the wrapped exception only.
                var message = string.Format("The following exception has been thrown while executing a Aldevel plugin: \"{0}\"", ex.Message);
                p_TracingService.Trace(message);
                throw new InvalidPluginExecutionException(message, ex);
            }
        }

        /// <summary>
        /// Gets an input parameter containing a string reprensenting a GUID.
        /// </summary>
        /// <param name="p_Context">The plugin execution context.</param>
        /// <param name="p_ParameterName">The parameter name.</param>
        /// <returns>The value of the parameter.</returns>
        /// <exception cref="WrongTypeInputParameterException">Thrown if a non string parameter is given.</exception>
        /// <exception cref="InvalidFormatInputParameterException">Thrown if the parameter has an invalid format.</exception>
        protected Guid GetGuidInputParameter(IPluginExecutionContext p_Context, string p_ParameterName)
        {
            // Only FormatException from Guid.Parse is translated here; the missing-parameter and
            // wrong-type exceptions pass through unchanged.
            try
            {
                var idString = GetInputParameterValue(p_Context, p_ParameterName) as string;
                // A present parameter whose value is null, or of any non-string type such as a
                // Guid, is reported as the wrong type rather than as missing.
                if (idString == null)
                {
                    throw new WrongTypeInputParameterException(string.Format("The parameter \"{0}\" is not a GUID.", p_ParameterName));
                }

                // Guid.Parse accepts the usual textual forms, with or without braces or hyphens;
                // anything else throws FormatException.
                return Guid.Parse(idString);
            }
            catch (FormatException exception)
            {
                throw new InvalidFormatInputParameterException(string.Format("The parameter \"{0}\" has an invalid format", p_ParameterName), exception);
            }
        }

        /// <summary>
        /// Attempt to get an input parameter containing a string reprensenting a GUID.
        /// </summary>
        /// <param name="p_Context">The plugin execution context.</param>
        /// <param name="p_ParameterName">The parameter name.</param>
        /// <param name="p_OutputValue">The GUID value if it is present and valid. Otherwise <see cref="Guid.Empty"/></param>
        /// <returns>True if the parameter is retrieved successfully. False otherwise.</returns>
        protected bool TryGetGuidInputParameter(IPluginExecutionContext p_Context, string p_ParameterName, out Guid p_OutputValue)
        {
            // The out value is set before the call so it is Guid.Empty on every failure path,
            // including a missing parameter.
            p_OutputValue = Guid.Empty;
            try
            {
                p_OutputValue = GetGuidInputParameter(p_Context, p_ParameterName);
                return true;
            }
            catch
            {
                // Every failure, not only a bad format, maps to false, so callers cannot tell a
                // missing parameter from a malformed one.
                return false;
            }
        }

        /// <summary>
        /// Gets an input parameter containing a string.
        /// </summary>
        /// <param name="p_Context">The plugin execution context.</param>
        /// <param name="p_ParameterName">The parameter name.</param>
        /// <returns>The value of the parameter as a string.</returns>
        /// <exception cref="WrongTypeInputParameterException">Thrown if a non string parameter is given.</exception>
        protected string GetStringInputParameter(IPluginExecutionContext p_Context, string p_ParameterName)
        {
            // The "as" cast turns both a null value and a non-string value into null, so both
            // raise the same wrong-type exception.
            var stringParameter = GetInputParameterValue(p_Context, p_ParameterName) as string;
            if (stringParameter == null)
            {
                throw new WrongTypeInputParameterException(string.Format("The parameter \"{0}\" is not a string.", p_ParameterName));
            }

            return stringParameter;
        }

        /// <summary>
        /// Gets an input parameter containing a string. Otherwise returns default.
        /// </summary>
        /// <param name="p_Context">The plugin execution context.</param>
        /// <param name="p_ParameterName">The parameter name.</param>
        /// <param name="p_Default">The default value to be used if the parameter is not found.</param>
        /// <returns>
        /// The value of the parameter as a string.
        /// </returns>
        protected string GetStringInputParameterOrDefault(IPluginExecutionContext p_Context, string p_ParameterName, string p_Default)
        {
            string returnValue;
            // The default is used for a missing parameter, a null value and a non-string value
            // alike; an empty string is still returned as is.
            if (!TryGetStringInputParameter(p_Context, p_ParameterName, out returnValue))
            {
                returnValue = p_Default;
            }
            return returnValue;
        }

        /// <summary>
        /// Attempt to gets an input parameter containing a string.
        /// </summary>
        /// <param name="p_Context">The plugin execution context.</param>
        /// <param name="p_ParameterName">The parameter name.</param>
        /// <param name="p_OutputValue">The string or null if not found or invalid.</param>
        /// <returns>True if the parameter is successfully retrieved. False otherwise.</returns>
        protected bool TryGetStringInputParameter(IPluginExecutionContext p_Context, string p_ParameterName, out string p_OutputValue)
        {
            var outputValue = true;
            p_OutputValue = null;

            try
            {
                p_OutputValue = GetStringInputParameter(p_Context, p_ParameterName);
            }
            catch
            {
                // Any failure, including a missing parameter, yields false with the out value left
                // null.
                outputValue = false;
            }

            return outputValue;
        }

        /// <summary>
        /// Gets an input parameter containing a bool.
        /// </summary>
        /// <param name="p_Context">The plugin execution context.</param>
        /// <param name="p_ParameterName">The parameter name.</param>
        /// <returns>The value of the parameter as a bool.</returns>
        /// <exception cref="WrongTypeInputParameterException">Thrown if the parameter cannot be converted to a bool.</exception>
        protected bool GetBoolInputParameter(IPluginExecutionContext p_Context, string p_ParameterName)
        {
            bool returnValue;
            // Called outside the try block so a missing parameter surfaces as
            // MissingInputParameterException instead of being rewrapped as a wrong type.
            var parameter = GetInputParameterValue(p_Context, p_ParameterName);
            try
            {
                if (parameter == null)
                {
                    // This exception is caught just below and rewrapped, so callers see
                    // WrongTypeInputParameterException for a null value.
                    throw new InvalidFormatInputParameterException(string.Format("The parameter \"{0}\" cannot be null.", p_ParameterName));
                }

                // Convert.ToBoolean accepts true bools, the strings "True"/"False" in any case,
                // and numbers, where zero is false and any other number is true; other strings
                // throw FormatException.
                returnValue = Convert.ToBoolean(parameter);
            }
            catch (Exception ex)
            {
                throw new WrongTypeInputParameterException(string.Format("Parameter \"{0}\" is not a boolean.", p_ParameterName), ex);
            }
            return returnValue;    
        }

        /// <summary>
        /// Attempt to get an input parameter containing a bool.
        /// </summary>
        /// <param name="p_Context">The plugin execution context.</param>
        /// <param name="p_ParameterName">The parameter name.</param>
        /// <param name="p_OutputValue">The bool or false if the value is not found or invalid.</param>
        /// <returns>True if the parameter is successfully retrieved. False otherwise.</returns>
        protected bool TryGetBoolInputParameter(IPluginExecutionContext p_Context, string p_ParameterName, out bool p_OutputValue)
        {
            var outputValue = true;
            p_OutputValue = false;

            try
            {
                p_OutputValue = GetBoolInputParameter(p_Context, p_ParameterName);
            }
            catch
            {
                outputValue = false;
            }

            return outputValue;
        }

        /// <summary>
        /// Gets an input parameter containing a bool. Otherwise returns default.
        /// </summary>
        /// <param name="p_Context">The plugin execution context.</param>
        /// <param name="p_ParameterName">The parameter name.</param>
        /// <param name="p_Default">The default value to be used if the parameter is not found.</param>
        /// <returns>
        /// The value of the parameter as a bool.
        /// </returns>
        protected bool GetBoolInputParameterOrDefault(IPluginExecutionContext p_Context, string p_ParameterName, bool p_Default)
        {
            bool returnValue;
            // The default applies to a missing, null or unconvertible parameter.
            if (!TryGetBoolInputParameter(p_Context, p_ParameterName, out returnValue))
            {
                returnValue = p_Default;
            }
            return returnValue;
        }

        /// <summary>
        /// Gets an input parameter.
        /// </summary>
        /// <param name="p_Context">The plugin execution context.</param>
        /// <param name="p_ParameterName">The parameter name.</param>
        /// <returns>The value of the parameter.</returns>
        /// <exception cref="MissingInputParameterException">Thrown if the parameter has not been found.</exception>
        protected object GetInputParameterValue(IPluginExecutionContext p_Context, string p_ParameterName)
        {
            object parameter = null;

            // ContainsKey is checked first so an absent key gives a named exception instead of the
            // collection's own lookup failure.
            if (p_Context.InputParameters.ContainsKey(p_ParameterName))
            {
                parameter = p_Context.InputParameters[p_ParameterName];
            }
            else
            {
                throw new MissingInputParameterException(string.Format("Parameter \"{0}\" is missing.", p_ParameterName));
            }

            return parameter;
        }
    }
}
