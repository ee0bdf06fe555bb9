/// <summary>
/// Holds an enum of error kinds: unsupported, not logged in, offline, unknown.
/// </summary>
public class IDGCError
{
    public enum EErrorCode
    {
        NOT_SUPPORTED,
        NOT_LOGGED_IN,
        NO_INTERNET_CONNECTION,
        UNKNOWN,
    }
}
