namespace Global.CyneRex.Json
{
    /// <summary>
    /// Hands on to Newtonsoft.Json.
    /// </summary>
    public static class JsonConvert
    {
        public static string SerializeObject(object value, Formatting formatting)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value, (Newtonsoft.Json.Formatting)formatting);
        }

        public static T DeserializeObject<T>(string value)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value);
        }
    }
}
