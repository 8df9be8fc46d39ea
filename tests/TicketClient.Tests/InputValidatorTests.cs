/*
 * Checks InputValidator's tax-code, email and phone rules with one or more valid inputs and
 * several near misses for each.
 */
using App.Tickets;
using Xunit;

namespace TicketClient.Tests
{
    /// <summary>The format rules that the configuration dialog checks before it saves.</summary>
    public class InputValidatorTests
    {
        [Fact]
        public void PartitaIvaChecksumWithAndWithoutPrefixAndSeparators()
        {
            // The 11-digit number passes with or without a lower-case prefix and dot or space
            // separators. A wrong last digit, a letter, or a prefix with only ten digits fails.
            Assert.True(InputValidator.IsValidTaxCode("12345678903"));
            Assert.True(InputValidator.IsValidTaxCode("it 123.456.789 03"));
            Assert.False(InputValidator.IsValidTaxCode("12345678900"));
            Assert.False(InputValidator.IsValidTaxCode("1234567890A"));
            Assert.False(InputValidator.IsValidTaxCode("IT1234567890"));
        }

        [Fact]
        public void FiscalCodeCheckCharacter()
        {
            // Lower case is accepted. A changed check character, or a symbol among the digits,
            // fails.
            Assert.True(InputValidator.IsValidTaxCode("rssmra85t10a562s"));
            Assert.False(InputValidator.IsValidTaxCode("RSSMRA85T10A562T"));
            Assert.False(InputValidator.IsValidTaxCode("RSSMRA85T10A56#S"));
        }

        [Fact]
        public void EmailMustBeAPlainAddress()
        {
            // Surrounding spaces are allowed. A domain without a dot and a name-plus-angle-bracket
            // form are refused.
            Assert.True(InputValidator.IsValidEmail(" mario.rossi@example.com "));
            Assert.False(InputValidator.IsValidEmail("mario.rossi@example"));
            Assert.False(InputValidator.IsValidEmail("Mario<mario.rossi@example.com>"));
        }

        [Fact]
        public void PhoneCountsSixToFifteenDigitsAmongSeparators()
        {
            // Only digits are counted: 11 here, 5 and 16 in the next two. The last input has 10
            // digits but fails because of its letters.
            Assert.True(InputValidator.IsValidPhone("+39 (02) 123-4567"));
            Assert.False(InputValidator.IsValidPhone("12-345"));
            Assert.False(InputValidator.IsValidPhone("+39 02123456789012"));
            Assert.False(InputValidator.IsValidPhone("02 1234567 int 5"));
        }
    }
}
