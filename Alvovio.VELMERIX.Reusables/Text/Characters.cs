/*
 * Named char constants for punctuation, space and line-break characters used in text handling;
 * being const, each value is copied into calling code when it compiles.
 */
namespace Alvovio.VELMERIX.Reusables.Text
{
    public class Characters
    {
        public const char Asterics = '*';
        public const char RoundBracketOpen = '(';
        public const char RoundBracketClose = ')';
        public const char ForwardSlash = '/';
        public const char BackSlash = '\\';
        public const char Dot = '.';
        public const char Comma = ',';
        public const char Plus = '+';
        public const char Minus = '-';
        /// <summary>
        /// The backslash escape is optional inside a char literal; this is a plain double quote.
        /// </summary>
        public const char DoubleQuotes = '\"';
        public const char GreaterThan = '>';
        public const char LessThan = '<';
        public const char SemiColon = ';';
        public const char EqualTo = '=';
        public const char Hash = '#';
        public const char Space = ' ';
        public const char CarriageReturn = '\r';
        public const char LineFeed = '\n';
        public const char Underscore = '_';
    }
}
