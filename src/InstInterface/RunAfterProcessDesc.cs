/*
 * Holds a process entry's name, path and checked flag as plain auto-properties.
 */
namespace InstInterface
{
    public partial class RunAfterProcessDesc
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public bool Checked { get; set; }

        public RunAfterProcessDesc()
        {
            wljyb8AaRmAJygfxqwZ(this);
        }
    }
}
