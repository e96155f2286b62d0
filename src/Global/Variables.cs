namespace Global
{
    public static class Variables
    {
        /// <summary>
        /// Set by the launcher's test-system argument; the async splash is then not shown.
        /// </summary>
        public static bool IsTestSystem { get; set; }
    }
}
