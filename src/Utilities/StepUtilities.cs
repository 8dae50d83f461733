using System;
using System.Collections.Generic;
using System.Text;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.JTX.Utilities
{
  /// <summary>
  /// These are a collection of utilities that make it easier to work with scripted steps.
  /// These include:
  ///   1. creating flag arguments
  ///   2. creating single value arguments (tuples)
  ///   3. creating double value arguments (name/value pairs)
  ///   4. density agnostic helpers for retrieving singles and pair sets from argument lists
  /// </summary>
  public static class StepUtilities
  {
    // This regex is used to glean names and values (if they exist) from a parameter string.
    private static readonly string m_argRegexPattern = @"^/(\w+)((:""{0,1}(.*?)""{0,1}){0,1})$";

    // gets the requested arg name.  This function is density agnostic.
    // note that argName is not case sensitive!
    // note that this function is really just used to get flag and single valued parameters
    public static bool GetArgument(ref object[] args, string strArgName,
                                   bool bStripQuotes, out string strArgValue)
    {
      // Only the first matching argument is returned, and names compare case-insensitively. Any
      // element of args that is not a string throws InvalidCastException.
      strArgValue = "";
      int numArgs = args.Length;
      for (int i = 0; i < numArgs; i++)
      {
        // parse the args
        string strOutArgName = "";
        string strOutArgValue = "";
        if (!ParseArgument((string)args[i], out strOutArgName, out strOutArgValue))
          continue; // not a valid arg?

        // is this the one we're looking for?
        if (strOutArgName.ToUpper() == strArgName.ToUpper())
        {
          // The regex already removed one pair of surrounding quotes, so bStripQuotes removes a
          // further layer.
          strArgValue = bStripQuotes ? TextUtilities.StripQuotes(strOutArgValue) : strOutArgValue;
          return true;
        }
      }
      return false; // not found
    }

    // gets the requested values regardless of command line density
    // note that this is used to get multi-valued parameters
    // note that strArgName not case sensitive
    public static bool GetArguments(ref object[] args, string strArgName, bool bStripQuotes, out string[] strArgValues)
    {
      // strArgValues stays null, not an empty array, when nothing matches.
      strArgValues = null;
      int numArgs = args.Length;
      List<String> strArgValuesList = new List<string>();

      for (int i = 0; i < numArgs; i++)
      {
        // parse the args
        string strOutArgName = "";
        string strOutArgValue = "";
        if (!ParseArgument((string)args[i], out strOutArgName, out strOutArgValue))
          continue; // not a valid arg?

        if (strOutArgName.ToUpper() == strArgName.ToUpper())
        {
          string strArgValue = bStripQuotes ? TextUtilities.StripQuotes(strOutArgValue) : strOutArgValue;
          strArgValuesList.Add(strArgValue);
        }
      }

      if (strArgValuesList.Count > 0)
      {
        // convert list back to a string array
        strArgValues = strArgValuesList.ToArray();
        return true; // at least one value found
      }
      return false; // none found
    }

    // gets the specified values regardless of command line density
    // returns two parallel arrays; one with the parameter names, one with the values
    public static bool GetDoubleArguments(ref object[] ArgList, string strArgName,
                                     bool bStripQuotes, out string[] strArgValueNames,
                                     out string[] strArgValueValues)
    { 
      // string translates to <strOutArgName>:<strOutArgValue>, so split on the ':'
      List<String> strArgValueNamesList = new List<string>();
      List<String> strArgValueValuesList = new List<string>();

      for (int i = 0; i < ArgList.Length; i++)
      {
        string strOutArgName;
        string strOutArgValue;

        // parse the args
        if (!ParseArgument((string)ArgList[i], out strOutArgName, out strOutArgValue))
          continue; // not a valid arg?

        // Only add the names and values if the parameter being parsed is the parameter that
        // the user is looking for.
        if (strOutArgName.ToUpper() == strArgName.ToUpper())
        {
            // The split is at the first ':', so the parameter name cannot contain ':' but the
            // value can. Example: /Set:Parcels:"a:b" gives name "Parcels" and value "a:b". Entries
            // with no ':' are dropped, and both parts are always quote-stripped regardless of
            // bStripQuotes.
            int nIndex = strOutArgValue.IndexOf(':');
            if (nIndex >= 0)
            {
                string strFCName = TextUtilities.StripQuotes(strOutArgValue.Substring(0, nIndex));
                string strRawValue = TextUtilities.StripQuotes(strOutArgValue.Substring(nIndex + 1));
                strArgValueNamesList.Add(strFCName);
                strArgValueValuesList.Add(strRawValue);
            }
        }
      }
      // The arrays are parallel and equal in length. They are empty, never null, when nothing
      // matches.
      strArgValueNames = strArgValueNamesList.ToArray();
      strArgValueValues = strArgValueValuesList.ToArray();
      return strArgValueNamesList.Count > 0;
    }

    // this function uses the regular expression from above to parse a parameter string.
    public static bool ParseArgument(string strArgument, out string strArgName, out string strArgValue)
    {
      // The pattern requires a leading '/', a name of word characters, and optionally ':' plus a
      // value with at most one surrounding quote each side. Group 1 is the name and group 4 the
      // value. Example: /Job:"a b" gives "Job" and "a b".
      Regex argRegex = new Regex(m_argRegexPattern, RegexOptions.Compiled);
      Match argMatch = argRegex.Match(strArgument);
      if (argMatch.Success && argMatch.Groups.Count > 0)
      {
        strArgName = argMatch.Groups[1].Value;
        // The pattern always defines five groups. Group 4 is "" for a flag such as /Verbose.
        strArgValue = argMatch.Groups.Count > 1 ? argMatch.Groups[4].Value : "";
        return true;
      }
      strArgName = strArgValue = "";
      return false;
    }

    // validates the names to make sure they are valid
    // fails if any argument in argv is malformed
    // fails if the name of any argument in argv is not in validArgs
    public static bool AreArgumentNamesValid(ref object[] argv, string[] validArgs)
    {
      List<string> validArgNames = new List<string>(validArgs);
      Regex argRegex = new Regex(m_argRegexPattern, RegexOptions.Compiled);
      foreach (string arg in argv)
      {
        Match argMatch = argRegex.Match(arg);
        if (!argMatch.Success || argMatch.Groups.Count == 0)
          return false;
        // Unlike GetArgument, this name check is case-sensitive.
        if (!validArgNames.Contains(argMatch.Groups[1].ToString()))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Spaces inside double quotes are kept and the quotes stay in the token. Each unquoted space
    /// ends a token, so "a  b" yields "a", "", "b". A trailing space adds no empty token at the
    /// end.
    /// </summary>
    public static string[] SplitArguments(string strArgs)
    {
      int length = strArgs.Length;
      List<string> strings = new List<string>();
      StringBuilder builder = new StringBuilder();

      bool quote = false;
      char space = ' ';

      for (int i = 0; i < length; i++)
      {
        char ch = strArgs[i];

        if (!quote && ch == '"')
          quote = true;
        else if (quote && ch == '"')
          quote = false;

        if (ch == space)
        {
          if (quote)
            builder.Append(ch);
          else
          {
            strings.Add(builder.ToString());
            builder.Remove(0, builder.Length);
          }
        }
        else
          builder.Append(ch);
      }
      if (builder.Length > 0)
        strings.Add(builder.ToString());
      return strings.ToArray();
    }

    #region arg creation methods
    // returns a flag argument
    public static object CreateFlagArgument(string strName)
    {
      return "/" + strName;
    }

    // returns a single valued argument
    public static object CreateSingleArgument(string strName, string strValue)
    {
      // Only values containing a space are quoted. A null value throws.
      if (strValue.IndexOf(' ') >= 0)
        strValue = @"""" + strValue + @"""";
      return "/" + strName + ":" + strValue;
    }

    // returns a double valued (name/value) argument
    public static object CreateDoubleArgument(string strName, string strParamName,
                                              string strParamValue)
    {
      if (strParamName.IndexOf(' ') >= 0)
        strParamName = @"""" + strParamName + @"""";
      if (strParamValue.IndexOf(' ') >= 0)
        strParamValue = @"""" + strParamValue + @"""";
      // This produces the /name:param:value form that GetDoubleArguments splits at the first ':',
      // so strParamName must not contain ':'.
      return "/" + strName + ":" + strParamName + ":" + strParamValue;
    }
    #endregion
  }
}
