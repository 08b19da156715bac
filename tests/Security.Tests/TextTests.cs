/*
 * Exercises the text, conversion and validation helpers by calling each static helper once with a
 * small input and checking the returned value or the exception type. Each test method stands alone
 * and shares no state, so they can run in any order. Empty inputs are covered alongside normal
 * ones, since each helper is expected to handle them differently.
 */
using System;
using System.Collections.Generic;
using Alvovio.VELMERIX.Reusables.Converters;
using Alvovio.VELMERIX.Reusables.Text;
using Alvovio.VELMERIX.Reusables.Validation;
using Xunit;

namespace Security.Tests
{
    public class TextTests
    {
        [Fact]
        public void ConvertersJoinSplitMapAndHex()
        {
            Assert.Equal("1,2,3", Converter.ToString(new List<int> { 1, 2, 3 }, ','));
            // The mapper runs on each item before joining, so "A" and "B" become "a" and "b"
            // joined by the two-character separator.
            Assert.Equal("a, b", Converter.ToString(new List<string> { "A", "B" }, s => s.ToLower(), ", "));
            // Empty pieces between and after commas are dropped rather than parsed, so "1,,2,"
            // yields two numbers.
            Assert.Equal(new[] { 1, 2 }, Converter.ToList("1,,2,", ','));
            Assert.Equal(new[] { "1", "2" }, Converter.ConvertAll(new List<int> { 1, 2 }, i => i.ToString()));
            // With an empty source the third argument becomes the single result entry, where an
            // empty list would otherwise be returned.
            Assert.Equal(new[] { "-" }, Converter.ConvertAll(new List<int>(), i => i.ToString(), "-"));
            Assert.Equal("0AFF", Converter.ToHexString(new byte[] { 0x0A, 0xFF }));
            // An empty list joins to an empty string rather than throwing.
            Assert.Equal(string.Empty, Converter.ToString(new List<int>(), ','));
        }

        [Fact]
        public void OctetStringsEscapeEachByte()
        {
            var guid = new Guid("04030201-0605-0807-090a-0b0c0d0e0f10");
            // Guid stores its first three groups little-endian, so 04030201-0605-0807 lays out as
            // bytes 01 to 08 and the escaped output runs 01 to 10 in order.
            Assert.Equal(@"\01\02\03\04\05\06\07\08\09\0A\0B\0C\0D\0E\0F\10", OctetStringBuilder.BuildOctetString(guid));
            Assert.Equal("0105", OctetStringBuilder.BuildOctetSidString(new byte[] { 1, 5 }));
        }

        [Fact]
        public void ArgumentAndEmailValidation()
        {
            // A null string passes NotEmpty without throwing, unlike NotNullOrEmpty below.
            ArgumentValidator.NotEmpty("p", (string)null);
            Assert.Throws<ArgumentNullException>(() => ArgumentValidator.NotNull("p", (object)null));
            Assert.Throws<ArgumentException>(() => ArgumentValidator.NotNullOrEmpty("p", ""));
            // Nine is outside DayOfWeek's defined values, which run from 0 to 6.
            Assert.Throws<ArgumentOutOfRangeException>(() => ArgumentValidator.EnumValidValue("p", (DayOfWeek)9));
            Assert.Throws<ArgumentException>(() => ArgumentValidator.NotEmpty("p", Guid.Empty));
            Assert.Throws<ArgumentException>(() => ArgumentValidator.NotNullOrEmpty("p", new List<int>()));
            // The cast selects the IEnumerable overload, so both the list and the plain sequence
            // overloads are checked.
            Assert.Throws<ArgumentException>(() => ArgumentValidator.NotNullOrEmpty("p", (IEnumerable<int>)new int[0]));

            Assert.True(EmailValidator.ValidateEmailAddress("first.last@mail.example.com"));
            Assert.True(EmailValidator.ValidateEmailAddress("bob@corp.example"));
            // A domain with no dot is rejected.
            Assert.False(EmailValidator.ValidateEmailAddress("first.last@example"));
        }

        [Fact]
        public void StringsAreCleanedAndComparedWithoutCase()
        {
            Assert.Equal("abc", StringManipulations.RemoveSpaces(" a b c"));
            Assert.Equal("ac", StringManipulations.RemoveInvalidCharacters("a*c/", new List<char> { '*', '/' }));
            // Each run of non-alphanumeric characters collapses to one underscore, so "##" becomes
            // a single "_".
            Assert.Equal("Session_Level_0", StringManipulations.ReplaceNonAlphaNumericCharacters("Session#Level##0"));
            Assert.Throws<ArgumentException>(() => StringManipulations.RemoveSpaces(""));
            Assert.Equal(0, new CaseInsensitiveInVariantCultureStringComparer().Compare("Key", "kEY"));
            // Null orders before any non-null string.
            Assert.True(new CaseInsensitiveInVariantCultureStringComparer().Compare(null, "a") < 0);
        }
    }
}
