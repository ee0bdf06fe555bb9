/// <summary>
/// the log level to use for logging. Info logs everything. Warn only warnings and errors. Error only errors.
/// </summary>
public enum GoLogLevel
{
    /// <summary>
    /// Info, Warn and Error rise in severity; None is zero.
    /// </summary>
    None,
	Info,
	Warn,
	Error
}
