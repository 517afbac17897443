/*
 * Reads a license file from a stream and extracts the user name, email and license key. The file
 * is accepted only when its fields appear in the fixed order Version, UserName, Email, LicenseKey,
 * each ended by a tilde. Parse drives a small state machine over ParseState. It moves on one state
 * each time the current field's regex matches and skips lines that don't match. The license key
 * may span several lines, which are joined until one ends with the tilde. The properties return
 * empty strings until their field has matched.
 */
using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace Caltavex.UI.Common.Licensing
{
  /// <summary>
  /// Used for parsing accept license tag and upgrading users license in MessageWindow
  /// </summary>
  /// <remarks>
  /// Lic file format:
  /// Version=1~
  /// UserName=${user_name}~
  /// Email=${user_email}~
  /// LicenseKey=${base64_license_key}~
  /// </remarks>
  public class LicFileParser
  {
    /// <summary>
    /// Each pattern is anchored at both ends and needs the trailing tilde. The [^~]+ capture needs
    /// at least one character, so an empty value such as "Email=~" never matches and the parser
    /// stays on that field.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex _licFileVersionRegex = new System.Text.RegularExpressions.Regex("^Version=1~$", System.Text.RegularExpressions.RegexOptions.Compiled);
    private static readonly System.Text.RegularExpressions.Regex _licUserNameRegex = new System.Text.RegularExpressions.Regex("^UserName=([^~]+)~$", System.Text.RegularExpressions.RegexOptions.Compiled);
    private static readonly System.Text.RegularExpressions.Regex _licEmailRegex = new System.Text.RegularExpressions.Regex("^Email=([^~]+)~$", System.Text.RegularExpressions.RegexOptions.Compiled);
    private static readonly System.Text.RegularExpressions.Regex _licLicenseKeyRegex = new System.Text.RegularExpressions.Regex("^LicenseKey=([^~]+)~$", System.Text.RegularExpressions.RegexOptions.Compiled);
    
    /// <summary>
    /// A line ending with this stops the multi-line license key collection in Parse.
    /// </summary>
    private const string LICENSE_KEY_BOUNDARY = "~";
    
    public enum ParseState
    {
      NotStarted = 0,
      Version,
      UserName,
      Email,
      LicenseKey,
      Finished
    }

    /// <summary>
    /// Set to Version when Parse starts; only reaching Finished makes Parse return true.
    /// </summary>
    private ParseState _parseState;
    StreamReader _licFileReader;
    private string _userName = string.Empty;
    private string _email = string.Empty;
    private string _licenseKey = String.Empty;

    /// <summary>
    /// Only wraps the stream; nothing is read until Parse runs.
    /// </summary>
    public LicFileParser(Stream licFile)
    {
      _licFileReader = new StreamReader(licFile);
    }

    /// <summary>
    /// The using block disposes the reader, and with it the stream, when parsing ends, so an
    /// instance reads its stream in one call. Returns true only if all four fields matched in order
    /// before the end of the stream.
    /// </summary>
    public bool Parse()
    {
      _parseState = ParseState.Version;
      using (StreamReader tempReader = _licFileReader)
      {
        while (!_licFileReader.EndOfStream && ParseState.Finished != _parseState)
        {
          string line = _licFileReader.ReadLine();

          if (ParseState.Version == _parseState)
          {
            if (_ParseVersionField(line))
              _parseState = ParseState.UserName;
          }
          else if (ParseState.UserName == _parseState)
          {
            if (_ParseUserName(line))
              _parseState = ParseState.Email;
          }
          else if (ParseState.Email == _parseState)
          {
            if (_ParseEmail(line))
              _parseState = ParseState.LicenseKey;
          }
          else if (ParseState.LicenseKey == _parseState)
          {
            // Example: the lines "LicenseKey=AbC" and "dEf~" are joined into "LicenseKey=AbCdEf~",
            // whose capture is "AbCdEf".
            line = _RemoveNewLine(line);
            // Starting license key collection BLOB
            StringBuilder sb = new StringBuilder(line);
            // Collection starts from the current line; if that line already ends with the tilde,
            // no further line is read.
            while (!_licFileReader.EndOfStream && !line.EndsWith(LICENSE_KEY_BOUNDARY))
            {
              line = _RemoveNewLine(_licFileReader.ReadLine());
              sb.Append(line);
            }

            // If the joined blob doesn't match, the state stays LicenseKey and the next line
            // starts a new blob.
            if (_ParseLicenseKey(sb.ToString()))
              _parseState = ParseState.Finished;
          }
        }
      }

      return (ParseState.Finished == _parseState);
    }

    public string UserName
    {
      get { return _userName; }
    }

    public string Email
    {
      get { return _email; }
    }

    public string LicenseKey
    {
      get { return _licenseKey; }
    }

    private static string _RemoveNewLine(string str)
    {
      return str.Replace(Environment.NewLine, string.Empty);
    }

    /// <summary>
    /// Stores the captured key only on a match; on a mismatch the earlier value is kept.
    /// </summary>
    private bool _ParseLicenseKey(string line)
    {
      Match match = _licLicenseKeyRegex.Match(line);
      if (match.Success)
      {
        _licenseKey = match.Groups[1].Value;
        return true;
      }

      return false;
    }

    private bool _ParseEmail(string line)
    {
      Match match = _licEmailRegex.Match(line);
      if (match.Success)
      {
        _email = match.Groups[1].Value;
        return true;
      }

      return false;
    }

    private bool _ParseVersionField(string line)
    {
      return _licFileVersionRegex.IsMatch(line);
    }

    private bool _ParseUserName(string line)
    {
      Match match = _licUserNameRegex.Match(line);
      if (match.Success)
      {
        _userName = match.Groups[1].Value;
        return true;
      }

      return false;
    }
  }
}
