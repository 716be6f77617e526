namespace FuturesAI.SharedKernel.Monads;

/// <summary>
/// The outcome of an operation: a success, or a failure holding its error.
/// </summary>
public class Result
{
    private readonly Error? _error;

    protected Result(Error? error) => _error = error;

    public static Result Success { get; } = new(null);

    public static Result Failure(Error error) => new(error);

    public bool IsSuccess => _error is null;

    public bool IsFailure => !IsSuccess;

    public Error Error => _error ?? throw new InvalidOperationException("A successful result holds no error.");

    public TOut Match<TOut>(Func<TOut> onSuccess, Func<Error, TOut> onFailure) =>
        IsSuccess ? onSuccess() : onFailure(Error);

    /// <summary>
    /// Joins two results into a pair; the first failure in argument order wins.
    /// </summary>
    public static Result<(T1, T2)> Combine<T1, T2>(Result<T1> first, Result<T2> second) =>
        first.Then(value => second.Then(other => (value, other)));
}

/// <summary>
/// The outcome of an operation that gives a value. With keeps a null value as a success.
/// </summary>
public sealed class Result<T> : Result
{
    private readonly T? _value;

    private Result(T? value, Error? error) : base(error) => _value = value;

    public static Result<T> With(T? value) => new(value, null);

    public static new Result<T> Failure(Error error) => new(default, error);

    public T Value => IsSuccess ? _value! : throw new InvalidOperationException("A failed result holds no value.");

    public T? ValueOrDefault => _value;

    /// <summary>
    /// Fails with the error when the predicate does not hold; an earlier failure is kept.
    /// </summary>
    public Result<T> Ensure(Func<T, bool> predicate, Error error) =>
        IsFailure || predicate(Value) ? this : Failure(error);

    public Result<T> Then(Action<T> action)
    {
        if (IsSuccess)
        {
            action(Value);
        }
        return this;
    }

    public Result<TOut> Then<TOut>(Func<T, TOut> func) =>
        IsSuccess ? Result<TOut>.With(func(Value)) : Result<TOut>.Failure(Error);

    public Result<TOut> Then<TOut>(Func<T, Result<TOut>> func) =>
        IsSuccess ? func(Value) : Result<TOut>.Failure(Error);

    public TOut Match<TOut>(Func<T, TOut> onSuccess, Func<Error, TOut> onFailure) =>
        IsSuccess ? onSuccess(Value) : onFailure(Error);
}
