/*
 * Tests for the static Validators helpers used by the account forms. Email needs a domain with a
 * dot and no spaces. Phone accepts a dashed number but rejects one with brackets and a space,
 * letters or a leading plus. The password checks test each kind of character on its own and both
 * length limits at their edges.
 */
using Reactor.Common.Helpers;
using Xunit;

namespace Reactor.Tests.Rules
{
    /// <summary>
    /// The field rules behind sign-in, sign-up and personal info.
    /// </summary>
    public class ValidatorsTests
    {
        [Theory]
        [InlineData("demo@reactor.example", true)]
        [InlineData("abc", false)]
        [InlineData("a@b", false)]
        [InlineData("a b@reactor.example", false)]
        public void Email_format(string email, bool valid)
        {
            Assert.Equal(valid, Validators.ValidateFormatEmail(email));
        }

        [Theory]
        [InlineData("(555) 123-4567", false)]
        [InlineData("555-123-4567", true)]
        [InlineData("12a", false)]
        [InlineData("+15", false)]
        public void Phone_keeps_digits_after_dashes_and_brackets(string phone, bool valid)
        {
            Assert.Equal(valid, Validators.ValidateFormatPhoneWithoutCode(phone));
        }

        [Fact]
        public void Password_parts_are_told_apart()
        {
            Assert.True(Validators.HasUppercase("abC"));
            Assert.False(Validators.HasUppercase("abc1"));
            Assert.True(Validators.HasLowercase("ABc"));
            Assert.False(Validators.HasLowercase("ABC1"));
            Assert.True(Validators.HasNumber("ab1"));
            Assert.False(Validators.HasNumber("abc"));
            // Both length checks include the limit: 8 characters meet a minimum of 8, and 4
            // characters fit a maximum of 4.
            Assert.True(Validators.HasMinCharacters("12345678", 8));
            Assert.False(Validators.HasMinCharacters("1234567", 8));
            Assert.True(Validators.ValidateMaxLength("1234", 4));
            Assert.False(Validators.ValidateMaxLength("12345", 4));
        }
    }
}
