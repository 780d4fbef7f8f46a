namespace CodeBase.Extensions
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>Defines the <see cref="ScannerExtension" /> class used to customize standard ELREVIA Scanner object.</summary>
    public static class ScannerExtension
    {
        /// <summary>Matches the current token to the expected token.</summary>
        /// <returns>
        /// true if the current token is the expected token; otherwise, false.
        /// </returns>
        /// <param name="scanner">An instance of <see cref="IScanner"/>.</param>
        /// <param name="expectedTokenType">
        /// The expected TokenType.
        /// </param>
        /// <param name="exceptEndOfInputAfterThat">
        /// True is expecting no token after.
        /// </param>
        public static bool IsMatch(this IScanner scanner, TokenType expectedTokenType, bool exceptEndOfInputAfterThat, out IToken token)
        {
            if (scanner is null)
            {
                throw new ArgumentNullException(nameof(scanner));
            }

            // A non-negative result from Match counts as a match; any negative result means no
            // match.
            return scanner.Match(expectedTokenType, exceptEndOfInputAfterThat, out token) >= 0;
        }

        /// <summary>Matches the current token to the expected token.</summary>
        /// <returns>
        /// true if the current token is the expected token; otherwise, false.
        /// </returns>
        /// <param name="expectedTokenType">
        /// The expected TokenType.
        /// </param>
        /// <param name="exceptEndOfInputAfterThat">
        /// True is expecting no token after.
        /// </param>
        public static bool IsMatch(this IScanner scanner, TokenType expectedTokenType, bool exceptEndOfInputAfterThat)
        {
            // The matched token is dropped; callers that need it use the overload with the out
            // parameter.
            return scanner.IsMatch(expectedTokenType, exceptEndOfInputAfterThat, out IToken discardedToken);
        }

        /// <summary>
        /// Checks that the current token is the expected operator; if the token is the expected one, we consume it.
        /// </summary>
        /// <param name="scanner">An instance of <see cref="IScanner"/>.</param>
        /// <param name="expectedOperator">
        /// The expected operator: <see cref="Operator"/>.
        /// </param>
        /// <param name="exceptEndOfInputAfterThat">
        /// True is expecting no token after.
        /// </param>
        /// <param name="operatorToken">
        /// The operator token.
        /// </param>
        /// <returns>
        /// true if the current token is the expected operator; otherwise, false.
        /// </returns>
        public static bool IsMatchOperator(this IScanner scanner, Operator expectedOperator, bool exceptEndOfInputAfterThat, out IToken operatorToken)
        {
            // The position is saved before matching, so a token that is an operator but not the
            // expected one can be un-consumed.
            IToken initialToken = scanner.CurrentToken;
            if (scanner.IsMatch(TokenType.Operator, exceptEndOfInputAfterThat, out operatorToken))
            {
                // Matching TokenType.Operator only says the token is some operator; the exact
                // operator is checked here.
                if (scanner.GetOperator(operatorToken) == expectedOperator)
                {
                    return true;
                }
            }

            // Reached on any mismatch, so a failed check leaves the scanner where it started.
            scanner.SetPosition(initialToken);

            return false;
        }

        /// <summary>
        /// Checks that the current token is the expected operator; if the token is the expected one, we consume it.
        /// </summary>
        /// <param name="scanner">An instance of <see cref="IScanner"/>.</param>
        /// <param name="expectedOperator">
        /// The expected operator: <see cref="Operator"/>.
        /// </param>
        /// <param name="exceptEndOfInputAfterThat">
        /// True is expecting no token after.
        /// </param>
        /// <returns>
        /// true if the current token is the expected operator; otherwise, false.
        /// </returns>
        public static bool IsMatchOperator(this IScanner scanner, Operator expectedOperator, bool exceptEndOfInputAfterThat)
        {
            return scanner.IsMatchOperator(expectedOperator, exceptEndOfInputAfterThat, out IToken discardedToken);
        }

        /// <summary>Parse the scanner with flags.</summary>
        /// <returns>The <see cref="TOutput"/>.</returns>
        /// <param name="scanner">An instance of <see cref="IScanner"/>.</param>
        /// <param name="includeComments">Include comments flag.</param>
        /// <param name="includeEndOfLines">Include end of lines flag.</param>
        /// <param name="includePragmas">Include pragmas flag.</param>
        /// <param name="includeWhitespaces">Include whitespaces flag.</param>
        /// <param name="parseScanner">Parse scanner function.</param>
        /// <typeparam name="TOutput">Output type.</typeparam>
        public static TOutput ParseWithFlags<TOutput>(
            this IScanner scanner,
            bool includeComments,
            bool includeEndOfLines,
            bool includePragmas,
            bool includeWhitespaces,
            Func<IScanner, TOutput> parseScanner)
        {
            if (scanner is null)
            {
                throw new ArgumentNullException(nameof(scanner));
            }

            // The caller's flags are saved first so they can be restored once parsing is done.
            bool includeComments_ = scanner.IncludeComments;
            bool includeEndOfLines_ = scanner.IncludeEndOfLines;
            bool includePragmas_ = scanner.IncludePragmas;
            bool includeWhitespaces_ = scanner.IncludeWhitespaces;

            scanner.IncludeComments = includeComments;
            scanner.IncludeEndOfLines = includeEndOfLines;
            scanner.IncludePragmas = includePragmas;
            scanner.IncludeWhitespaces = includeWhitespaces;

            // If parseScanner throws, the restore below does not run and the scanner keeps the
            // temporary flags.
            TOutput parsedScanner = parseScanner(scanner);

            // The flags are restored in the same order they were set, so later parsing sees the
            // scanner as the caller left it.
            scanner.IncludeComments = includeComments_;
            scanner.IncludeEndOfLines = includeEndOfLines_;
            scanner.IncludePragmas = includePragmas_;
            scanner.IncludeWhitespaces = includeWhitespaces_;

            return parsedScanner;
        }

        /// <summary>Parse and apply all flags to a given value.</summary>
        /// <returns>The <see cref="TOutput"/>.</returns>
        /// <param name="scanner">An instance of <see cref="IScanner"/>.</param>
        /// <param name="allFlagsValue">All flags wanted value.</param>
        /// <param name="parseScanner">Parse scanner function.</param>
        /// <typeparam name="TOutput">Output type.</typeparam>
        public static TOutput ParseWithFlags<TOutput>(
            this IScanner scanner,
            bool allFlagsValue,
            Func<IScanner, TOutput> parseScanner)
        {
            return scanner.ParseWithFlags(
                allFlagsValue,
                allFlagsValue,
                allFlagsValue,
                allFlagsValue,
                parseScanner);
        }

        /// <summary>
        /// Takes the precompiled scanner, remove all regrouping of token and output it.
        /// </summary>
        /// <param name="scanner">An instance of <see cref="IScanner"/>.</param>
        /// <returns>List of <see cref="IToken"/>.</returns>
        public static IEnumerable<IToken> TakeTokens(this IScanner scanner)
        {
            // This is an iterator, so the null check and the throw only happen when enumeration
            // starts, not when TakeTokens is called.
            if (!(scanner is null))
            {
                IToken nextToken;
                // Tokens are read until EndOfContent; the tokens before it are yielded inside the
                // loop.
                while (scanner.GetNext(out nextToken) != TokenType.EndOfContent)
                {
                    yield return nextToken;
                }

                // The EndOfContent token itself is also yielded when the scanner returns one, so
                // the sequence ends with it.
                if (!(nextToken is null))
                {
                    yield return nextToken;
                }
            }
            else
            {
                throw new ArgumentNullException(nameof(scanner));
            }
        }
    }
}
