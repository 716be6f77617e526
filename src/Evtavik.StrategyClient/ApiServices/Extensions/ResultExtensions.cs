using FuturesAI.SharedKernel.Monads;

namespace Evtavik.StrategyClient.ApiServices.Extensions;

public static class ResultExtensions
{
    /// <summary>
    /// Joins three results into one tuple; the first failure in argument order wins.
    /// </summary>
    public static Result<(T1, T2, T3)> Combine<T1, T2, T3>(
        this Result<T1> first,
        Result<T2> second,
        Result<T3> third)
        => Result.Combine(first, second).Then(pair => third.Then(value => (pair.Item1, pair.Item2, value)));
}
