namespace FuturesAI.SharedKernel.Monads;

/// <summary>
/// The forms of Result that callers use on an error and on a result still being awaited.
/// </summary>
public static class ResultExtensions
{
    public static Result ToResult(this Error error) => Result.Failure(error);

    public static async Task<Result<TOut>> Then<T, TOut>(this Task<Result<T>> task, Func<T, TOut> func) =>
        (await task).Then(func);

    public static async Task<TOut> Match<T, TOut>(
        this Task<Result<T>> task,
        Func<T, TOut> onSuccess,
        Func<Error, TOut> onFailure) =>
        (await task).Match(onSuccess, onFailure);
}
