/*
 * Checks the shared kernel's Result, Error and Enumeration: which failure survives a chain, when
 * callbacks run, and the HTTP status each error kind maps to.
 */
using Evtavik.StrategyClient.ApiServices.Extensions;
using Evtavik.StrategyClient.Domain;
using FuturesAI.SharedKernel;
using FuturesAI.SharedKernel.Monads;

namespace Evtavik.StrategyClient.Tests;

public sealed class SharedKernelTests
{
    private static readonly Error First = Error.Invalid("first");
    private static readonly Error Second = Error.NotFound("second");

    [Fact]
    public void Ensure_and_Combine_keep_the_first_failure()
    {
        // 1 fails v > 5, so First is kept and the second Ensure does not replace it.
        var ensured = Result<int>.With(1).Ensure(v => v > 5, First).Ensure(_ => false, Second);
        Assert.Same(First, ensured.Error);

        // Static Combine reports the first failure in argument order. When all arguments succeed,
        // it gives a tuple of their values.
        Assert.Same(First, Result.Combine(Result<int>.Failure(First), Result<string>.Failure(Second)).Error);
        Assert.Same(Second, Result.Combine(Result<int>.With(1), Result<string>.Failure(Second)).Error);
        Assert.Equal((1, "a"), Result.Combine(Result<int>.With(1), Result<string>.With("a")).Value);

        // The instance form also checks its arguments in order, so Second wins over First here.
        Assert.Same(Second, Result<int>.With(1).Combine(Result<int>.Failure(Second), Result<int>.Failure(First)).Error);
        Assert.Equal((1, 2, 3), Result<int>.With(1).Combine(Result<int>.With(2), Result<int>.With(3)).Value);
    }

    [Fact]
    public void Then_runs_only_on_success_and_passes_a_failure_on()
    {
        var calls = 0;
        // calls rises only in this chain. The failed chain below skips both steps and carries
        // First through, so calls ends at 1.
        Assert.Equal("2", Result<int>.With(2).Then(v => { calls++; }).Then(v => v.ToString()).Value);
        Assert.Same(First, Result<int>.Failure(First).Then(v => { calls++; }).Then(v => v.ToString()).Error);
        // A step that returns a Result is flattened, so its failure becomes the chain's failure.
        Assert.Same(Second, Result<int>.With(2).Then(_ => Result<string>.Failure(Second)).Error);
        Assert.Equal(1, calls);

        // With keeps a null value as a success.
        Assert.True(Result<string>.With(null).IsSuccess);
    }

    [Fact]
    public async Task Match_takes_the_branch_of_the_result()
    {
        Assert.Equal("ok 1", Result<int>.With(1).Match(v => $"ok {v}", e => e.Message));
        // This Match is the Task overload from ResultExtensions, which awaits the result before
        // matching.
        Assert.Equal("first", await Task.FromResult(Result<int>.Failure(First)).Match(v => $"ok {v}", e => e.Message));
        Assert.Equal("ok", Result.Success.Match(() => "ok", e => e.Message));
        Assert.Equal("second", Second.ToResult().Match(() => "ok", e => e.Message));
    }

    [Fact]
    public void FromName_matches_case_only_when_asked()
    {
        // Windows_S3's name differs from "i" only in case, so it is found only when the second
        // argument asks to ignore case.
        Assert.Same(EvtavikOrigin.Windows_S3, Enumeration<EvtavikOrigin, int>.FromName("i", true).ValueOrDefault);
        Assert.False(Enumeration<EvtavikOrigin, int>.FromName("i").HasValue);
        Assert.Same(First, Enumeration<EvtavikOrigin, int>.FromName("X", true).ToResult(First).Error);
    }

    [Fact]
    public void Each_kind_of_error_has_its_status()
    {
        Assert.Equal(
            [400, 400, 401, 403, 404, 409, 500, 503],
            new[]
            {
                Error.Invalid("t", "d"), new Error(ErrorType.Validation, "c", "m"), Error.Unauthorized("m"),
                Error.Forbidden("m"), Error.NotFound("m"), Error.Conflict("m"), Error.Unexpected("m"), Error.Unavailable("m")
            }.Select(e => e.StatusCode()));
        Assert.EndsWith("15.5.5", Error.NotFound("m").RfcUrl());
    }
}
