/*
 * Helper extensions used by pages: one reads a typed value from the current URI's query string,
 * one replaces a list item in place, and one looks up a dictionary value with a default fallback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;

namespace Leader;

public static class Extensions
{
    public static bool TryGetQueryString<T>(this NavigationManager navigationManager, string key, out T value)
    {
        var query = QueryHelpers.ParseQuery(navigationManager.ToAbsoluteUri(navigationManager.Uri).Query);
        if (query.TryGetValue(key, out var text))
        {
            // Convert.ChangeType throws when the text does not convert, e.g. "abc" as int; a
            // repeated key arrives as one comma-joined text.
            value = (T)Convert.ChangeType(text.ToString(), typeof(T));
            return true;
        }
        value = default;
        return false;
    }

    public static void Replace<T>(this List<T> list, T oldItem, T newItem)
    {
        // IndexOf matches by Equals, so only the first equal item is replaced, and a missing item
        // leaves the list as it was.
        var i = list.IndexOf(oldItem);
        if (i >= 0)
            list[i] = newItem;
    }

    public static V GetValue<K, V>(this Dictionary<K, V> dictionary, K key)
    {
        return dictionary.TryGetValue(key, out var value) ? value : default;
    }
}
