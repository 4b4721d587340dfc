/*
 * Logging contract with one method that takes a whole LogMessage.
 */
namespace ni.utils.log {
    
    public interface ILogger {
        void log(LogMessage logInfo);
    }
}
