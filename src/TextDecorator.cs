/*
 * Spaces a string out by appending a space after every character, optionally upper-casing it, and
 * reuses one static builder; for example "ab" with capitalize gives "A B ".
 */
using System.Text;


public static class TextDecorator
{
    static StringBuilder sb = new StringBuilder(256);

    public static string Decorate(this string _this, bool capitalize = false)
    {
        sb.Length = 0;
        for (int i = 0; i < _this.Length; i++)
        {
            char c = _this[i];
            sb.AppendFormat("{0} ", capitalize ? char.ToUpper(c) : c);
        }
        return sb.ToString();
    }
}
