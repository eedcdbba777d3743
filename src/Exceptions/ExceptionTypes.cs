/*
 * Declares four exception types for plugin input and configuration errors. Each has an empty
 * constructor and a message constructor. All but MissingInputParameterException also have a
 * constructor that takes an inner exception.
 */
using System.Diagnostics.CodeAnalysis;

namespace Aldevel.DynamicsPlugins.Exceptions
{
  [ExcludeFromCodeCoverage]
  public class MissingInputParameterException : System.Exception
  {
    public MissingInputParameterException()
    {
    }

    public MissingInputParameterException(string p_Message)
      : base(p_Message)
    {
    }
  }

  [ExcludeFromCodeCoverage]
  public class WrongTypeInputParameterException : System.Exception
  {
    public WrongTypeInputParameterException()
    {
    }

    public WrongTypeInputParameterException(string p_Message)
      : base(p_Message)
    {
    }

    public WrongTypeInputParameterException(string p_Message, System.Exception p_Exception)
      : base(p_Message, p_Exception)
    {
    }
  }

  [ExcludeFromCodeCoverage]
  public class InvalidAldevelConfigurationException : System.Exception
  {
    public InvalidAldevelConfigurationException()
    {
    }

    public InvalidAldevelConfigurationException(string p_Message)
      : base(p_Message)
    {
    }

    public InvalidAldevelConfigurationException(string p_Message, System.Exception p_Exception)
      : base(p_Message, p_Exception)
    {
    }
  }

  [ExcludeFromCodeCoverage]
  public class InvalidFormatInputParameterException : System.Exception
  {
    public InvalidFormatInputParameterException()
    {
    }

    /// <summary>
    /// SearchPageRepository uses this form when a note exists but is not attached to the
    /// configuration record.
    /// </summary>
    public InvalidFormatInputParameterException(string p_Message)
      : base(p_Message)
    {
    }

    /// <summary>
    /// SearchPageRepository uses this form to wrap the exception from parsing a malformed page id,
    /// keeping the parse failure as the inner exception.
    /// </summary>
    public InvalidFormatInputParameterException(string p_Message, System.Exception p_Exception)
      : base(p_Message, p_Exception)
    {
    }
  }
}
