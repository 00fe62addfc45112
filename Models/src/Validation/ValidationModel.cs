/*
 * Groups validation messages by field, and each list starts empty so callers can add to it without
 * null checks. JsonPropertyName fixes the JSON keys in PascalCase, overriding any naming policy
 * such as camelCase.
 */
using System.Text.Json.Serialization;

namespace Models.Validation;

public class ValidationModel
{

    public ValidationModel()
    {
        Password = [];
        Email = [];
        Login = [];
        CurrentPassword = [];
    }

    [JsonPropertyName("Password")]
    public List<string> Password { get; set; }

    [JsonPropertyName("CurrentPassword")]
    public List<string> CurrentPassword { get; set; }

    [JsonPropertyName("Email")]
    public List<string> Email { get; set; }

    [JsonPropertyName("Login")]
    public List<string> Login { get; set; }
}
