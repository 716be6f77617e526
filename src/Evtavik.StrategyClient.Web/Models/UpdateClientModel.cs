/*
 * Holds a Line Notify token with an access token and base address, all three required when the
 * record is created.
 */
using System.ComponentModel.DataAnnotations;
using Evtavik.StrategyClient.ApiServices.Contracts.Clients;

namespace Evtavik.StrategyClient.Web.Models;

public sealed record UpdateClientModel
{
    [Display(Name = "Line Notify Token")]
    public required string LineNotifyToken { get; init; }

    public required string AccessToken { get; init; }

    public required string BaseAddress { get; init; }
}
