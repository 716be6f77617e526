namespace FuturesAI.SharedKernel;

/// <summary>
/// An error of one kind; Code holds a title and Message the detail.
/// </summary>
public sealed record Error(ErrorType Type, string Code, string Message)
{
    /// <summary>
    /// Each kind has a title form and a message form. The message form uses the kind's name as the
    /// title, so Invalid("x") gives Code "Invalid" and Message "x".
    /// </summary>
    public static Error Invalid(string title, string detail) => new(ErrorType.Invalid, title, detail);
    public static Error Invalid(string message) => Invalid(nameof(Invalid), message);
    public static Error Unauthorized(string title, string detail) => new(ErrorType.Unauthorized, title, detail);
    public static Error Unauthorized(string message) => Unauthorized(nameof(Unauthorized), message);
    public static Error Forbidden(string title, string detail) => new(ErrorType.Forbidden, title, detail);
    public static Error Forbidden(string message) => Forbidden(nameof(Forbidden), message);
    public static Error NotFound(string title, string detail) => new(ErrorType.NotFound, title, detail);
    public static Error NotFound(string message) => NotFound(nameof(NotFound), message);
    public static Error Conflict(string title, string detail) => new(ErrorType.Conflict, title, detail);
    public static Error Conflict(string message) => Conflict(nameof(Conflict), message);
    /// <summary>
    /// Unexpected has no case of its own in StatusCode, so it gives 500 and RfcUrl gives section
    /// 15.6.1.
    /// </summary>
    public static Error Unexpected(string title, string detail) => new(ErrorType.Unexpected, title, detail);
    public static Error Unexpected(string message) => Unexpected(nameof(Unexpected), message);
    public static Error Unavailable(string title, string detail) => new(ErrorType.Unavailable, title, detail);
    public static Error Unavailable(string message) => Unavailable(nameof(Unavailable), message);

    /// <summary>
    /// The HTTP status of this kind of error.
    /// </summary>
    public int StatusCode() => Type switch
    {
        ErrorType.Invalid => 400,
        ErrorType.Unauthorized => 401,
        ErrorType.Forbidden => 403,
        ErrorType.NotFound => 404,
        ErrorType.Conflict => 409,
        ErrorType.Unavailable => 503,
        _ => 500
    };

    /// <summary>
    /// The section of RFC 9110 that describes the status of this error.
    /// </summary>
    public string RfcUrl() => "https://tools.ietf.org/html/rfc9110#section-" + StatusCode() switch
    {
        400 => "15.5.1",
        401 => "15.5.2",
        403 => "15.5.4",
        404 => "15.5.5",
        409 => "15.5.10",
        503 => "15.6.4",
        _ => "15.6.1"
    };
}
