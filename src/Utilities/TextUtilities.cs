using System;
using System.Collections.Generic;
using System.Text;

namespace ESRI.ArcGIS.JTX.Utilities
{
  /// <summary>
  /// Class of text and internationalization utilities.
  /// </summary>
  public static class TextUtilities
  {
    public static System.Collections.Generic.Dictionary<string, int> ParseQAResponseStream(string responseStream)
    {
        // Input looks like "Yes:1|No:1|Maybe". An entry without exactly one ':' takes its position
        // as its number, and a non-numeric number throws.
        string[] responses = responseStream.Split('|');

        System.Collections.Generic.Dictionary<string, int> responseMap = new System.Collections.Generic.Dictionary<string, int>();

        int responseLength = responses.Length;
        // keep track of the numbers already used so that responses
        // don't overwrite each other
        List<int> numberList = new List<int>();
        for (int i = 0; i < responseLength; i++)
        {
            string[] nameValuePair = responses[i].Split(':');
            int respNumber = nameValuePair.Length == 2 ? Int32.Parse(nameValuePair[1]) : i;
            // A taken number is bumped to the next free one. "Yes:1|No:1|Maybe" gives Yes=1, No=2,
            // Maybe=3.
            while (numberList.Contains(respNumber))
                respNumber++;
            // A repeated name keeps its first number and reserves nothing.
            if (!responseMap.ContainsKey(nameValuePair[0]))
            {
                responseMap.Add(nameValuePair[0], respNumber);
                numberList.Add(respNumber);
            }
        }

        return responseMap;
    }

    public static string ConvertListToCommaDelimitedString<T>(List<T> list)
    {
      string strList = "";
      bool bFirst = true;
      foreach (T val in list)
      {
        if (!bFirst)
        {
          strList += ",";
        }
        else
        {
          bFirst = false;
        }
        // An empty list yields "". A null element throws.
        strList += val.ToString();
      }
      return strList;
    }

    public static List<string> ConvertCommaDelimitedStringToList(string str)
    {
      List<string> list = new List<string>();
      if (!String.IsNullOrEmpty(str))
      {
        // Pieces are not trimmed, so "a, b" gives "a" and " b". Null or empty input gives an empty
        // list, not one empty entry.
        list.AddRange(str.Split(','));
      }
      return list;
    }

    /// <summary>
    /// Converts a string to a memory stream.
    /// PRECONDITIONS:
    ///   A valid string
    /// POSTCONDITIONS:
    ///   The original string is not modified.
    ///   The out MemoryStream instance, to which the string is converted, is valid and must be destroyed by the caller.
    /// </summary>
    /// <param name="str">The string to be converted to a MemoryStream object.</param>    
    public static System.IO.Stream ConvertStringToStream(string str)
    {
      // keep only the low byte of each character
      int nLength = str.Length;
      byte[] outArray = new byte[nLength];
      for (int i = 0; i < nLength; i++)
        outArray[i] = (byte)str[i];
      return new System.IO.MemoryStream(outArray);
    }

    public static System.IO.Stream ConvertUTF8StringToStream(string str)
    {
      byte[] encodedString = Encoding.UTF8.GetBytes(str);

      System.IO.MemoryStream ms = new System.IO.MemoryStream(encodedString);
      return ms;

    }
    /// <summary>
    /// Converts a stream to a string.
    /// PRECONDITIONS:
    ///   A valid stream
    /// POSTCONDITIONS:
    ///   The stream is closed after it has been read.
    /// </summary>
    /// <param name="stream">The Stream to be converted to a string.</param>
    public static string ConvertStreamToString(System.IO.Stream stream)
    {
      string convertedString = "";
      // Disposing the reader also closes the caller's stream. The encoding comes from a byte order
      // mark if one is present.
      using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
      {
          convertedString = reader.ReadToEnd();
          reader.Close();
      }
    
      return convertedString;
    }

    //Checks to see if the directory and file name are valid and formtted correctly.  This does NOT check
    //if the directory exists.
    public static bool IsFilePathFormatValid(string strPath)
    {
      try
      {
        string strDirname = System.IO.Path.GetDirectoryName(strPath);
        string strFilename = System.IO.Path.GetFileName(strPath);

        // A bare file name is accepted. A path ending in a separator, such as "C:\dir\", is
        // rejected. Any exception, including from null or root paths, means invalid.
        if (strDirname.Length <= 0 && strFilename.Length <= 0)
          return false;
        if (strDirname.Length > 0 && strFilename.Length <= 0)
          return false;
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    // Tests for characters that are invalid in file names, plus the single quote.
    // The question mark is allowed.
    public static bool ContainsInvalidCharacters(string str)
    {
      List<char> characters = new List<char>(System.IO.Path.GetInvalidFileNameChars());
      characters.Add('\'');
      characters.Remove('?');
      return (str.IndexOfAny(characters.ToArray()) > -1);
    }
    /// <summary>
    /// Strips quotes from the beginning and/or end of a string.
    /// </summary>
    public static string StripQuotes(string strQuotes)
    {
      if (strQuotes == null) return "";
      if (strQuotes == "") return "";
      string strTemp = strQuotes;
      // At most one quote is removed from each end, independently, so "\"abc" gives "abc" and a
      // lone "\"" gives "".
      if (strTemp.Substring(0, 1) == "\"")
        strTemp = strTemp.Substring(1);
      if (strTemp.EndsWith("\""))
        strTemp = strTemp.Substring(0, strTemp.Length - 1);
      return strTemp;
    }

    public static string VariantsToString(object[] pVariants)
    {
      // parse the args into a quoted string
      StringBuilder sb = new StringBuilder();
      int numObjects = pVariants.Length;
      for (int i = 0; i < numObjects; i++)
      {
        if (i > 0)
          sb.Append(" "); // append a space between args
        // Each element's ToString is appended unchanged. A null element throws.
        sb.Append(pVariants.GetValue(i).ToString());
      }
      return sb.ToString(); // done
    }

    public static string FormatArgDescription(string s)
    {
      // Literal "\r\n" is replaced before "\n". The other order would turn "\r\n" into a stray
      // "\r" followed by a newline.
      return s.Replace(@"\r\n", Environment.NewLine).Replace(@"\n", Environment.NewLine).Replace(@"\t", "\t");
    }
  }
}
