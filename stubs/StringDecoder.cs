// Stand-in: the program hides its own strings behind numbers, and their decoder is not part of this
// code. Decode returns the placeholder "str" followed by the number: stable, distinct for each
// number, and a valid XML element name (connection keys are saved as element names).
internal static class StringDecoder
{
    public static string Decode(int id)
    {
        return "str" + id;
    }
}
