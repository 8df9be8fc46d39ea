/*
 * Stateless checks for Italian tax identifiers, email addresses and phone numbers, each returning
 * false rather than throwing on bad input. IsValidTaxCode normalizes its input and routes by
 * length to the VAT-number or fiscal-code check. Those two checks can also be called directly, but
 * then they expect input that is already stripped and upper-cased.
 */
using System;
using System.Text.RegularExpressions;
using StringResources;

namespace App.Tickets
{
    // =========================================================================
    //  VALIDAZIONI
    // =========================================================================
    static class InputValidator
    {
        /// <summary>
        /// Compiled once and shared by all calls; IsValidEmail applies it before the MailAddress
        /// parse, so an address must pass both.
        /// </summary>
        static readonly Regex EmailPattern = new Regex(
            StringTable.GetString033(), RegexOptions.Compiled | RegexOptions.CultureInvariant);

        // CF odd-position values
        static readonly int[] OddPositionValues = new int[] {
            1,0,5,7,9,13,15,17,19,21, 1,0,5,7,9,13,15,17,19,21, 2,4,18,20,11,3,6,8,12,14,16,10,22,25,24,23
        };

        /// <summary>Valida P.IVA (con/senza IT) O codice fiscale (persona fisica o giuridica).</summary>
        public static bool IsValidTaxCode(string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return false;
            // Removes every occurrence of two table-defined strings and upper-cases the rest, so
            // lower-case and separated forms still reach the length checks.
            string normalized = input.Replace(StringTable.GetString030(), "").Replace(StringTable.GetString026(), "").ToUpperInvariant();
            // A 13-character value that starts with the table prefix loses its first two
            // characters, leaving the 11 of a VAT number; any length other than 11 or 16 after
            // this step fails.
            if (normalized.StartsWith(StringTable.GetString031()) && normalized.Length == 13) normalized = normalized.Substring(2);
            if (normalized.Length == 11) return IsValidVatNumber(normalized);
            if (normalized.Length == 16) return IsValidFiscalCode(normalized);
            return false;
        }

        /// <summary>Valida P.IVA nazionale italiana (11 cifre, algoritmo Luhn).</summary>
        public static bool IsValidVatNumber(string input)
        {
            if (string.IsNullOrEmpty(input) || input.Length != 11) return false;
            int sum = 0;
            for (int i = 0; i < 11; i++)
            {
                if (!char.IsDigit(input[i])) return false;
                int digit = input[i] - '0';
                // Digits at odd indices 1, 3, 5, 7 and 9 are doubled and reduced by 9 when above
                // 9, so a 7 becomes 14 and then 5; even-index digits count as they are, and the
                // total must be a multiple of 10.
                if (i % 2 == 1)
                {
                    digit *= 2;
                    if (digit > 9) digit -= 9;
                }
                sum += digit;
            }
            return sum % 10 == 0;
        }

        /// <summary>Valida Codice Fiscale persona fisica (16 caratteri, algoritmo check-char).</summary>
        public static bool IsValidFiscalCode(string input)
        {
            if (string.IsNullOrEmpty(input) || input.Length != 16) return false;
            int sum = 0;
            for (int i = 0; i < 15; i++)
            {
                // The position of each of the first 15 characters in the table alphabet indexes
                // OddPositionValues, which has 36 entries; a character outside the alphabet fails
                // at once.
                int index = StringTable.GetString032().IndexOf(input[i]);
                if (index < 0) return false;
                // Even indices take the table value, while odd indices take the alphabet position
                // minus 10 for positions above 9, so positions 3 and 13 both add 3.
                sum += (i % 2 == 0) ? OddPositionValues[index] : (index > 9 ? index - 10 : index);
            }
            // The check letter is sum mod 26 counted from 'A': a sum of 27 gives 1, so the 16th
            // character must be 'B'. The comparison is case-sensitive.
            char expected = (char)('A' + sum % 26);
            return input[15] == expected;
        }

        /// <summary>Valida indirizzo email (RFC 5321/5322 pragmatico).</summary>
        public static bool IsValidEmail(string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return false;
            string trimmed = input.Trim();
            // Addresses longer than 254 characters fail before the regex runs.
            if (trimmed.Length > 254 || !EmailPattern.IsMatch(trimmed)) return false;
            try
            {
                var address = new System.Net.Mail.MailAddress(trimmed);
                // MailAddress also accepts forms such as a display name followed by an address in
                // angle brackets. Requiring its parsed Address to equal the whole input rejects
                // those, and a parse exception becomes false.
                return string.Equals(address.Address, trimmed, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception) { return false; }
        }

        /// <summary>Valida telefono italiano (fisso/mobile E.164) o internazionale generico
        /// (6-15 cifre, accetta +, spazi, punti, trattini, barre, parentesi).</summary>
        public static bool IsValidPhone(string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return false;
            int digits = 0;
            foreach (char c in input)
            {
                if (char.IsDigit(c)) digits++;
                else if (c != '+' && c != ' ' && c != '.' && c != '-' && c != '/' && c != '(' && c != ')')
                    return false;
            }
            // Separators may appear anywhere and in any number; only the digit count is bounded.
            // For example, '+39 (02) 1234-5678' has 12 digits and passes, while a 5-digit number
            // fails.
            return digits >= 6 && digits <= 15;
        }
    }
}
