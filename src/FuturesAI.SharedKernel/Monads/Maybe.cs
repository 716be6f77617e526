namespace FuturesAI.SharedKernel.Monads;

/// <summary>
/// A value that may be absent.
/// </summary>
public readonly struct Maybe<T>(T? value)
{
    public T? ValueOrDefault { get; } = value;

    public bool HasValue => ValueOrDefault is not null;

    public Result<T> ToResult(Error error) => HasValue ? Result<T>.With(ValueOrDefault) : Result<T>.Failure(error);
}
