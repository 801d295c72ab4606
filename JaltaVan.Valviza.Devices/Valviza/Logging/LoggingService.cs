/*
 * WCF service contract for a logging endpoint at a constant address, accepting entries with time,
 * integer level, category and source location, plus pause, resume, clear and close operations.
 */
using System;
using System.ServiceModel;

namespace Valviza.Logging
{
    public static class Constants
    {
        public const String LoggingServiceAddress = "net.pipe://localhost/logging";
    }

    [ServiceContract]
    public interface ILoggingService
    {
        [OperationContract]
        void Log(String origin, DateTime logTime, int logLevel, String message, String category, String source, int lineNumber);

        [OperationContract]
        bool PleaseClose();

        [OperationContract]
        void Pause();

        [OperationContract]
        void Resume();

        [OperationContract]
        void Clear();
    }
}
