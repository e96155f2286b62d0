// Stand-in for WindowsBase's System.Windows.Input.KeyInterop.KeyFromVirtualKey, which Mono leaves unimplemented: Win32 virtual-key code to WPF Key.
namespace System.Windows.Input
{
    internal static class KeyInterop
    {
        public static Key KeyFromVirtualKey(int virtualKey)
        {
            switch (virtualKey)
            {
                case 0x08: return Key.Back;
                case 0x09: return Key.Tab;
                case 0x0D: return Key.Return;
                case 0x10: return Key.LeftShift;
                case 0x11: return Key.LeftCtrl;
                case 0x12: return Key.LeftAlt;
                case 0x1B: return Key.Escape;
                case 0x20: return Key.Space;
                case 0x2D: return Key.Insert;
                case 0x2E: return Key.Delete;
            }
            if (virtualKey >= 0x21 && virtualKey <= 0x28) return Key.PageUp + (virtualKey - 0x21);
            if (virtualKey >= 0x30 && virtualKey <= 0x39) return Key.D0 + (virtualKey - 0x30);
            if (virtualKey >= 0x41 && virtualKey <= 0x5A) return Key.A + (virtualKey - 0x41);
            if (virtualKey >= 0x60 && virtualKey <= 0x69) return Key.NumPad0 + (virtualKey - 0x60);
            if (virtualKey >= 0x70 && virtualKey <= 0x87) return Key.F1 + (virtualKey - 0x70);
            if (virtualKey >= 0xA0 && virtualKey <= 0xA5) return Key.LeftShift + (virtualKey - 0xA0);
            // Codes outside these ranges, such as the punctuation keys, give Key.None here,
            // whereas WindowsBase maps them to keys of their own.
            return Key.None;
        }
    }
}
