namespace Global.CyneRex.Json
{
    /// <summary>
    /// Same values as Newtonsoft.Json.Formatting.
    /// </summary>
    public enum Formatting
    {
        None,
        Indented
    }
}
