// Stand-in for CyneRex.LogLibrary (the maker's error log library, not shipped): InternalError.PutError writes the error to the NLog log.
using NLog;

namespace CyneRex.LogLibrary
{
    public struct InternalErrorStruct
    {
        public enum ErrorType
        {
            NonSpecific
        }
    }

    public static class InternalError
    {
        public static void PutError(InternalErrorStruct.ErrorType type, string title, string message, string module)
        {
            LogManager.GetLogger(module).Error("{0} ({1}): {2}", title, type, message);
        }
    }
}
