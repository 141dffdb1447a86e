/*
 * Declares an enum of three letter-case options: upper, lower and normal.
 */
#region using


#endregion

namespace Library.Utils
{
    public enum FontCase
    {
        UpperCase,
        LowerCase,
        Normal
    }
}
