using UnityEngine;

/*
 * USAGE:
 * a string variable called 'str' gets a ReplaceFirst method
 * 
 *      str.ReplaceFirst( "old", "new" );
 */
public static class StringExtensionMethods
{
    public static string ReplaceFirst( this string text, string search, string replace )
    {
        // Uses the default culture-sensitive IndexOf. "a-b-c" with "-" → "+" gives "a+b-c".
        int pos = text.IndexOf( search );
        if( pos < 0 )
        {
            return text;
        }
        return text.Substring( 0, pos ) + replace + text.Substring( pos + search.Length );
    }
}
