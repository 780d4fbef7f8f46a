/*
 * Checks user input and returns a localized message on failure or an empty message on success.
 * Numbers are parsed with ConvertIEC, so an overflowing value and invalid text get different
 * messages. Null or empty text counts as valid.
 */
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util
{
  internal static class Validator
  {
    public static bool CheckIp(byte[] ipBytes, out string message)
    {
      bool result = ipBytes != null && ipBytes.Length == 4;
      
      message = result ? string.Empty : Res.ErrorInvalidIP;
      
      return result;
    }

    public static bool CheckASCII(string text, out string message)
    {
      Encoding ascii = Encoding.ASCII;
      Encoding unicode = Encoding.Unicode;
      byte[] unicodeBytes = unicode.GetBytes(text);

      // Characters with no ASCII form become '?' in this round trip, so "é" comes back as "?" and
      // differs from the input. The text must not be null.
      byte[] asciiBytes = Encoding.Convert(unicode, ascii, unicodeBytes);

      char[] asciiChars = new char[ascii.GetCharCount(asciiBytes, 0, asciiBytes.Length)];
      ascii.GetChars(asciiBytes, 0, asciiBytes.Length, asciiChars, 0);

      if (new string(asciiChars) != text)
      {
        message = Res.ErrorInvalidCharacter;
        return false;
      }
      message = string.Empty;
      return true;
    }

    public static bool CheckNumber<T>(string txt, out string message) where T : IConvertible
    {
      if (txt != null && txt.Length > 0)
      {
        T value;
        bool overflow;
        // Overflow is judged against T's own range, so "300" as byte gives the out-of-range
        // message.
        if (ConvertIEC.TryParseNumeric<T>(txt, out value, out overflow))
        {
          message = string.Empty;
          return true;
        }
        else
        {
          if (overflow)
          {
            message = Res.ErrorValueOutOfRange;
            return false;
          }
          else
          {
            message = Res.ErrorInvalidValue;
            return false;
          }
        }
      }
      else
      {
        message = string.Empty;
        return true;
      }
    }

    public static bool CheckNumber<T>(string txt, out string message, T min, T max) where T : IConvertible, IComparable<T>
    {
      if (txt != null && txt.Length > 0)
      {
        T value;
        bool overflow;
        if (ConvertIEC.TryParseNumeric<T>(txt, out value, out overflow))
        {
          // Both bounds are inclusive. With T int, min 1 and max 100, "150" parses but fails here,
          // and the message is formatted with 1 and 100.
          if ((value.CompareTo(min) >= 0) && (value.CompareTo(max) <= 0))
          {
            message = string.Empty;
            return true;
          }
          else
          {
            message = string.Format(Res.ErrorValueNotInRange, min, max);
            return false;
          }
        }
        else
        {
          if (overflow)
          {
            message = Res.ErrorValueOutOfRange;
            return false;
          }
          else
          {
            message = Res.ErrorInvalidValue;
            return false;
          }
        }
      }
      else
      {
        message = string.Empty;
        return true;
      }
    }

  }
}
