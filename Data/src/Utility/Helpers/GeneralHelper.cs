/*
 * Holds static helpers for random strings, JSON checks and language codes. The three generators
 * follow one pattern: each position is an independent, uniform pick from a fixed alphabet, so a
 * length of 0 gives an empty string and a negative length throws from the StringBuilder capacity.
 */
using Models.Utility.Constants;
using System.Text;
using System.Text.Json;
using System;
using System.Security.Cryptography;
namespace Data.Utility.Helpers
{
    public static class GeneralHelper
    {
        public static string GenerateRandomString(int length)
        {
            StringBuilder stringbuilder = new StringBuilder(length);
            // The alphabet has 90 characters: 62 letters and digits plus 28 symbols. The escaped
            // \" is a single double-quote character.
            const string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!@#$%^&*()-_=+[]{}|;:'\",.<>?";

            for (int i = 0; i < length; i++)
            {
                // GetInt32(n) returns 0 to n-1, so the index is always in range.
                stringbuilder.Append(characters[RandomNumberGenerator.GetInt32(characters.Length)]);
            }
            return stringbuilder.ToString();
        }

        public static string GenerateRandomAlphanumericString(int length)
        {
            StringBuilder stringbuilder = new StringBuilder(length);
            const string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

            for (int i = 0; i < length; i++)
            {
                stringbuilder.Append(characters[RandomNumberGenerator.GetInt32(characters.Length)]);
            }
            return stringbuilder.ToString();
        }
        public static string GenerateRandomNumericNumbers(int length)
        {
            StringBuilder stringBuilder = new StringBuilder(length);
            const string characters = "0123456789";

            for (int i = 0; i < length; i++)
            {
                stringBuilder.Append(characters[RandomNumberGenerator.GetInt32(characters.Length)]);
            }
            return stringBuilder.ToString();
        }
        public static bool IsValidJson(string json)
        {
            try
            {
                // Any exception, whether a JsonException on malformed text or an
                // ArgumentNullException on null, yields false. The parsed document is disposed at
                // once because only the parse outcome matters.
                JsonDocument.Parse(json).Dispose();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string GetLanguageCode(PreferredLanguage language)
        {
            // Spanish and Mexican both map to es. Any value not listed, such as an out-of-range
            // cast integer, throws ArgumentException.
            return language switch
            {
                PreferredLanguage.English => "en",
                PreferredLanguage.Spanish => "es",
                PreferredLanguage.Mexican => "es",
                PreferredLanguage.French => "fr",
                PreferredLanguage.Russian => "ru",
                PreferredLanguage.German => "de",
                PreferredLanguage.Chinese => "zh",
                PreferredLanguage.Italian => "it",
                PreferredLanguage.Arabic => "ar",
                PreferredLanguage.Korean => "ko",
                PreferredLanguage.Portuguese => "pt",
                PreferredLanguage.Dutch => "nl",
                PreferredLanguage.HaitianCreole => "ht",
                PreferredLanguage.Urdu => "ur",
                PreferredLanguage.Hindi => "hi",
                _ => throw new ArgumentException("Invalid language")
            };
        }
    }
}
