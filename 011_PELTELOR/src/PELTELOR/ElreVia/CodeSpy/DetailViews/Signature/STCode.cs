using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
  /// <summary>
  /// Representation of one line of ST code. Consists of <see cref="STToken"/>s.
  /// </summary>
  public class STCodeLine
  {
    /// <summary>
    /// Tokens keep insertion order, and ToString concatenates their text in that order.
    /// </summary>
    private List<STToken> _tokenList;

    /// <summary>
    /// Constructor of <see cref="STCodeLine"/>.
    /// </summary>
    internal STCodeLine()
    {
      _tokenList = new List<STToken>();
    }

    /// <summary>
    /// Constructor of <see cref="STCodeLine"/>.
    /// </summary>
    /// <param name="stText">First <see cref="STToken"/> identifier token (<see cref="ESTOptions.Identifier"/>).</param>
    internal STCodeLine(string stText)
    {
      _tokenList = new List<STToken>();
      _tokenList.Add(new STToken(stText));
    }

    /// <summary>
    /// Constructor of <see cref="STCodeLine"/>.
    /// </summary>
    /// <param name="stText">First <see cref="STToken"/> token.</param>
    /// <param name="eType">Type of first <see cref="STToken"/> token.</param>
    internal STCodeLine(string stText, ESTOptions eType)
    {
      _tokenList = new List<STToken>();
      _tokenList.Add(new STToken(stText, eType));
    }

    /// <summary>
    /// Adds an <see cref="STToken"/> (identifier) to the list.
    /// </summary>
    /// <param name="stText">Token string.</param>
    internal void AddToken(string stText)
    {
      _tokenList.Add(new STToken(stText));
    }

    /// <summary>
    /// Adds an <see cref="STToken"/> to the list.
    /// </summary>
    /// <param name="stText">Token string.</param>
    /// <param name="eType">Type of token.</param>
    internal void AddToken(string stText, ESTOptions eType)
    {
      _tokenList.Add(new STToken(stText, eType));
    }

    /// <summary>
    /// Adds an <see cref="STToken"/> to the list. Uses the type class of the variable type to determine the token type.
    /// </summary>
    /// <param name="stText">Token string.</param>
    /// <param name="eTypeClass">Type class of <see cref="ICodeType"/>.</param>
    internal void AddToken(string stText, TypeClass eTypeClass)
    {
      // Only user-defined types are written as identifiers; every other type class is rendered as
      // a keyword.
      if (eTypeClass == TypeClass.Userdef)
      {
        AddToken(stText);
      }
      else
      {
        AddToken(stText, ESTOptions.Keyword);
      }
    }

    /// <summary>
    /// List of the <see cref="STToken"/>s of this line.
    /// </summary>
    internal List<STToken> TokenList
    {
      get { return _tokenList; }
    }

    /// <summary>
    /// Indicates if the <see cref="STCodeLine"/> is an empty line.
    /// </summary>
    internal bool IsEmpty
    {
      get
      {
        // A line with no tokens, or only empty-text tokens, is empty.
        if (ToString() == string.Empty)
          return true;

        // Tokens made only of spaces and tabs do not count as content. Any other character,
        // including the '\r' and '\n' of a line break token, makes the line non-empty, so a line
        // ended by STWriterHelper.NewLine is never empty.
        foreach (STToken token in TokenList)
        {
          if (token.Text == string.Empty || token.Text == " " || token.Text == "\t") continue;
          foreach (char c in token.Text)
          {
            if (c != ' ' && c != '\t')
              return false;
          }
        }
        return true;
      }
    }

    /// <summary>
    /// Clears the list containing the tokens.
    /// </summary>
    internal void Clear()
    {
      // A new list replaces the old one, so a list previously obtained from TokenList keeps its
      // tokens.
      _tokenList = new List<STToken>();
    }

    /// <summary>
    /// ToString() implementation for debugging.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      var sb = new StringBuilder();
      foreach (var item in _tokenList)
      {
        sb.Append(item.Text);
      }
      return sb.ToString();
    }
  }

  /// <summary>
  /// A single token wtih string and type info.
  /// </summary>
  internal class STToken
  {
    private string _stText;
    private ESTOptions _eType;

    /// <summary>
    /// Constructor of <see cref="STToken"/>.
    /// </summary>
    /// <param name="stText">Token string.</param>
    /// <param name="eType">Type of ST token.</param>
    internal STToken(string stText, ESTOptions eType)
    {
      _eType = eType;
      _stText = stText;
    }

    /// <summary>
    /// Constructor of <see cref="STToken"/>.
    /// </summary>
    /// <param name="stText">Token string.</param>
    internal STToken(string stText)
      : this(stText, ESTOptions.Identifier)
    {
    }

    /// <summary>
    /// Attribute: Text.
    /// </summary>
    internal string Text
    {
      get { return _stText; }
    }

    /// <summary>
    /// Attribute: Type.
    /// </summary>
    internal ESTOptions Type
    {
      get { return _eType; }
    }

    /// <summary>
    /// ToString() implementation for debugging.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return _stText;
    }
  }

  /// <summary>
  /// Logic for adding and appending <see cref="STCodeLine"/>s.
  /// </summary>
  internal class STWriterHelper
  {
    /// <summary>
    /// A null source leaves the target unchanged, and the target may then still be null. A null
    /// target is only replaced by a new list when there is something to append. Lines are added by
    /// reference and are not cloned.
    /// </summary>
    internal static List<STCodeLine> ApppendCodeLines(List<STCodeLine> CodeLinesToBeAppendedTo, List<STCodeLine> CodeLinesToAppend)
    {
      if (CodeLinesToAppend != null)
      {
        if (CodeLinesToBeAppendedTo == null)
        {
          CodeLinesToBeAppendedTo = new List<STCodeLine>();
        }
        foreach (STCodeLine codeLine in CodeLinesToAppend)
        {
          CodeLinesToBeAppendedTo.Add(codeLine);
        }
      }
      return CodeLinesToBeAppendedTo;
    }

    private List<STCodeLine> _codeLines = new List<STCodeLine>();
    /// <summary>
    /// Tokens collect here until the line is committed. A line that is never committed is not part
    /// of CodeLines.
    /// </summary>
    private STCodeLine _currentCodeLine = new STCodeLine();

    internal STWriterHelper()
    {
      _codeLines = new List<STCodeLine>();
      _currentCodeLine = new STCodeLine();
    }

    internal List<STCodeLine> CodeLines
    {
      get { return _codeLines; }
    }

    internal STCodeLine CurrentCodeLine
    {
      get { return _currentCodeLine; }
    }

    /// <summary>
    /// Adds an identifier token to the current line.
    /// </summary>
    internal void AddToken(string stText)
    {
      _currentCodeLine.AddToken(stText);
    }

    internal void AddToken(string stText, ESTOptions eType)
    {
      _currentCodeLine.AddToken(stText, eType);
    }

    internal void AddToken(string stText, TypeClass eTypeClass)
    {
      _currentCodeLine.AddToken(stText, eTypeClass);
    }

    /// <summary>
    /// Commits the current line without adding a line break token, so its text runs straight into
    /// the next line's text.
    /// </summary>
    internal void AddNewCodeLine()
    {
      _codeLines.Add(_currentCodeLine);
      _currentCodeLine = new STCodeLine();
    }

    internal void NewLine()
    {
      // The "\r\n" token has to go in before the line is committed. This way the line carries its
      // own break when the lines are concatenated.
      AddToken("\r\n");
      _codeLines.Add(_currentCodeLine);
      _currentCodeLine = new STCodeLine();
    }

    /// <summary>
    /// These lines go straight into the committed list, ahead of the pending current line, which
    /// stays open.
    /// </summary>
    internal void AppendCodeLines(List<STCodeLine> codeLines)
    {
      foreach (STCodeLine codeLine in codeLines)
      {
        _codeLines.Add(codeLine);
      }
    }

    /// <summary>
    /// Copies the tokens into new STToken objects on the current line. The source line is not
    /// changed and is not committed.
    /// </summary>
    internal void AppendCodeLine(STCodeLine codeLine)
    {
      foreach (STToken token in codeLine.TokenList)
      {
        _currentCodeLine.AddToken(token.Text, token.Type);
      }
    }

    /// <summary>
    /// No separator is inserted between lines. Line breaks appear only where a line holds a "\r\n"
    /// token.
    /// </summary>
    internal static string CodeLinesToString(List<STCodeLine> lines, bool includeEmptyLines)
    {
      var sb = new StringBuilder();
      foreach (var codeLine in lines)
      {
        string cLString = codeLine.ToString();
        if (string.IsNullOrWhiteSpace(cLString) && includeEmptyLines)
        {
          sb.Append(cLString);
        }
        else
        {
          sb.Append(cLString);
        }
      }
      return sb.ToString();
    }

  }
}
