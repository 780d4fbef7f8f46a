/*
 * Evaluates a formula by recursive descent, one method per precedence level: ParseSum handles +
 * and -, ParseProduct handles * and /, and ParseFactor handles numbers, parameters, unary minus
 * and parentheses. Each method advances _iPos. Operators are left-associative and work on long.
 * Example: "0x180+G" with G = 5 gives 384 + 5 = 389.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.CANopenCommon
{
    /// <summary>
    /// Evaluates an integer formula such as "0x180+G": decimal and 0x hex numbers, the parameters G to Z,
    /// + - * / and parentheses. Throws a FormatException for text that is no such formula.
    /// </summary>
    public class MathParser
    {
        private string _stFormula;
        /// <summary>
        /// These fields hold the state of one evaluation, so one instance must not run two
        /// Calculate calls at the same time.
        /// </summary>
        private int _iPos;

        public Dictionary<Parameters, int> Parameters { get; } = new Dictionary<Parameters, int>();

        public uint Calculate(string stFormula)
        {
            _stFormula = stFormula.Replace(" ", "");
            _iPos = 0;
            long result = ParseSum();
            // Trailing text that the grammar cannot consume, as in "2)", is rejected here.
            if (_iPos != _stFormula.Length)
                throw new FormatException(stFormula);
            // Negative results wrap, so -1 becomes 0xFFFFFFFF.
            return unchecked((uint)result);
        }

        private long ParseSum()
        {
            long value = ParseProduct();
            while (_iPos < _stFormula.Length && (_stFormula[_iPos] == '+' || _stFormula[_iPos] == '-'))
            {
                char op = _stFormula[_iPos++];
                long right = ParseProduct();
                value = op == '+' ? value + right : value - right;
            }
            return value;
        }

        private long ParseProduct()
        {
            long value = ParseFactor();
            while (_iPos < _stFormula.Length && (_stFormula[_iPos] == '*' || _stFormula[_iPos] == '/'))
            {
                char op = _stFormula[_iPos++];
                long right = ParseFactor();
                // Division truncates toward zero, and a zero divisor throws DivideByZeroException.
                value = op == '*' ? value * right : value / right;
            }
            return value;
        }

        private long ParseFactor()
        {
            if (_iPos >= _stFormula.Length)
                throw new FormatException(_stFormula);
            char c = _stFormula[_iPos];
            if (c == '-')
            {
                _iPos++;
                return -ParseFactor();
            }
            if (c == '(')
            {
                _iPos++;
                long value = ParseSum();
                if (_iPos >= _stFormula.Length || _stFormula[_iPos] != ')')
                    throw new FormatException(_stFormula);
                _iPos++;
                return value;
            }
            Parameters param;
            // Letters are upper-cased before the enum lookup, so g and G both read G. A letter
            // with no value in Parameters falls through to the number parse and fails there.
            if (char.IsLetter(c) && Enum.TryParse(char.ToUpperInvariant(c).ToString(), out param) && Parameters.ContainsKey(param))
            {
                _iPos++;
                return Parameters[param];
            }
            int start = _iPos;
            if (_stFormula.Length > _iPos + 1 && c == '0' && (_stFormula[_iPos + 1] == 'x' || _stFormula[_iPos + 1] == 'X'))
            {
                _iPos += 2;
                while (_iPos < _stFormula.Length && Uri.IsHexDigit(_stFormula[_iPos]))
                    _iPos++;
                // A bare "0x" throws FormatException, and a hex number too large for long throws
                // OverflowException.
                return long.Parse(_stFormula.Substring(start + 2, _iPos - start - 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            while (_iPos < _stFormula.Length && char.IsDigit(_stFormula[_iPos]))
                _iPos++;
            // If no digit is found, as with "+5", the substring is empty and long.Parse throws
            // FormatException.
            return long.Parse(_stFormula.Substring(start, _iPos - start), CultureInfo.InvariantCulture);
        }
    }
}
