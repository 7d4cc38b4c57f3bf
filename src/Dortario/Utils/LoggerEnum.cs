using Dortario.Utils.Logger.Service;

namespace Dortario.Utils
{
    /// <summary>
    /// Game environment type.
    /// </summary>
    public enum EnvironmentType
    {
        /// <summary>
        /// Local machine.
        /// </summary>
        Local,
        /// <summary>
        /// Development machines.
        /// </summary>
        Development,
        /// <summary>
        /// Test machines.
        /// </summary>
        Test,
        /// <summary>
        /// Live game on prod.
        /// </summary>
        Production
    }
}

namespace Dortario.Utils.Logger
{
    /// <summary>
    /// Log level.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Levels rise with severity, so a threshold can be a number comparison. For example, &gt;=
        /// Warning (3) keeps Warning, Error and Critical.
        /// </summary>
        Verbose = 0,
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Critical = 5,
    }
}

namespace Dortario.Utils.Logger.Service
{
    public interface ILogService
    {
        /// <summary>
        /// data defaults to null and may be left out. Both parameters are object, so any value can
        /// be passed.
        /// </summary>
        void AddLog(LogLevel level, object message, object data = null);
    }
}
