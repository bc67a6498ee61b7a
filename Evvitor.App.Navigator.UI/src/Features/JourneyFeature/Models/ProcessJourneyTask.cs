/*
 * Immutable record describing a journey task: container id, name, BPMN type and type.
 */
using System;

namespace Evvitor.App.Navigator.UI.Features.JourneyFeature.Models;

public record ProcessJourneyTask
{
  public Guid ContainerId { get; init; }

  public string Name { get; init; }

  public string BpmnType { get; init; }

  public string Type { get; init; }
}
