/*
 * Defines the base shapes for async endpoints, nested so a subclass reads as
 * AsyncEndpoint.WithRequest<TRequest>.WithActionResult or
 * AsyncEndpoint.WithoutRequest.WithResponse<TResponse>. The outer choice is whether HandleAsync
 * takes a request object. The inner choice is what it returns: a plain value, nothing,
 * ActionResult<T>, a bare ActionResult or an async stream. Each variant derives from Endpoint and
 * declares one abstract HandleAsync, which a concrete endpoint overrides and decorates with its
 * own route and binding attributes.
 */
using Microsoft.AspNetCore.Mvc;

namespace Evtavik.StrategyClient.Web.Endpoints;

public static class AsyncEndpoint
{
    public static class WithoutRequest
    {
        public abstract class WithResponse<TResponse> : Endpoint
        {
            public abstract Task<TResponse> HandleAsync(
                CancellationToken cancellationToken = default);
        }
        public abstract class WithoutResponse : Endpoint
        {
            public abstract Task HandleAsync(
                CancellationToken cancellationToken = default);
        }

        public abstract class WithActionResult<TResponse> : Endpoint
        {
            public abstract Task<ActionResult<TResponse>> HandleAsync(
                CancellationToken cancellationToken = default);
        }

        public abstract class WithActionResult : Endpoint
        {
            public abstract Task<ActionResult> HandleAsync(
                CancellationToken cancellationToken = default);
        }

        /// <summary>
        /// Returns IAsyncEnumerable directly rather than a Task, so the override can be an async
        /// iterator that yields items one at a time.
        /// </summary>
        public abstract class WithAsyncEnumerableResult<T> : Endpoint
        {
            public abstract IAsyncEnumerable<T> HandleAsync(
                CancellationToken cancellationToken = default);
        }
    }

    /// <summary>
    /// The type parameter sits on the static class, so every nested variant takes the same TRequest
    /// as its first HandleAsync argument.
    /// </summary>
    public static class WithRequest<TRequest>
    {
        public abstract class WithResponse<TResponse> : Endpoint
        {
            public abstract Task<TResponse> HandleAsync(
                TRequest request,
                CancellationToken cancellationToken = default);
        }

        public abstract class WithoutResponse : Endpoint
        {
            public abstract Task HandleAsync(
                TRequest request,
                CancellationToken cancellationToken = default);
        }

        public abstract class WithActionResult<TResponse> : Endpoint
        {
            public abstract Task<ActionResult<TResponse>> HandleAsync(
                TRequest request,
                CancellationToken cancellationToken = default);
        }

        public abstract class WithActionResult : Endpoint
        {
            public abstract Task<ActionResult> HandleAsync(
                TRequest request,
                CancellationToken cancellationToken = default);
        }

        public abstract class WithAsyncEnumerableResult<T> : Endpoint
        {
            public abstract IAsyncEnumerable<T> HandleAsync(
                TRequest request,
                CancellationToken cancellationToken = default);
        }
    }
}
