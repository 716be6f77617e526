namespace FuturesAI.SharedKernel;

/// <summary>
/// The kind of an error. Invalid and Validation name the same kind.
/// </summary>
public enum ErrorType
{
    Validation,
    Invalid = Validation,
    Unauthorized,
    Forbidden,
    NotFound,
    Conflict,
    Unexpected,
    Unavailable
}
