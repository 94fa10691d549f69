/// <summary>
/// Truncate keeps at most maxLength leading characters; null or empty strings pass through
/// unchanged.
/// </summary>
public static class StringExt {
    public static string Truncate(this string value, int maxLength) {
        if (string.IsNullOrEmpty(value)) {
            return value;
        }
        return value.Length <= maxLength ? value : value.Substring(0, maxLength);
    }
}
