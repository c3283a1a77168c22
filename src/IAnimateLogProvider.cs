/// <summary>
/// Receives log, error and warning messages, each passed as an object.
/// </summary>
public interface IAnimateLogProvider
{
    void log(object log);
    void logError(object error);
    void logWarming(object warming);
}
