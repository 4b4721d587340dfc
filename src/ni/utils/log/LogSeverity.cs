/*
 * Log levels in order Message, Warning, Error; the default is Message.
 */
namespace ni.utils.log {
    
    public enum LogSeverity {
        Message,
        Warning,
        Error
    }
}
