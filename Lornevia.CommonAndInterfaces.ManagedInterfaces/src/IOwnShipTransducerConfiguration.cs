/*
 * Manages the transducers installed on own ship: adding and removing them with an optional save,
 * and loading, saving or clearing the whole configuration from either a replay parameter store or
 * the configuration. It also lists available transducers, mountings and orientations, the last two
 * as untyped Enum values, and exposes TransducerListChanged.
 */
using System;
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  public interface IOwnShipTransducerConfiguration
  {
    void AddTransducer(ITransducer2 transducer, bool save);

    void RemoveTransducer(ITransducer2 transducer, bool save);

    List<ITransducer2> GetAvailableTransducers();

    void LoadTransducersConfigurationFromReplay(IHierarchicalParameterStg stg);

    void LoadTransducersConfigurationFromConfig();

    void SaveTransducersConfigurationToReplay(IHierarchicalParameterStg stg);

    void SaveTransducersConfigurationToConfig();

    void ClearTransducersConfiguration();

    List<Enum> GetAvailableTransducerMountings();

    List<Enum> GetAvailableTransducerOrientations();

    event EventHandler TransducerListChanged;

  }
}
