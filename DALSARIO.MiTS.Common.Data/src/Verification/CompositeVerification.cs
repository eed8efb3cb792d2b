/*
 * Combines several verifications into one. Outputs are the flattened outputs of the children,
 * IsComputing is true while any child computes, and subscribing or disposing is passed on to every
 * child.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.Data.Verification;

/// <summary>
/// Wraps a collection of verification modules. This class itself is also a verification module.
/// </summary>
public class CompositeVerification : ObservableObject, IVerification
{

    private IEnumerable<IVerification> Verifications { get; }

    public CompositeVerification(params IVerification[] verifications)
        :this(verifications.ToList()) {}

    public CompositeVerification(IEnumerable<IVerification> verifications)
    {
        Verifications = verifications;
        // SelectMany is deferred, so each enumeration reflects the children's current outputs.
        Outputs = Verifications.SelectMany(v => v.Outputs);
        foreach (var v in Verifications)
        {
            // Listens only for IsComputing on each child and re-raises it for the composite.
            PropertyChangedEventManager.AddHandler(v, OnIsCopmputingChanged, nameof(IsComputing));
        }
    }

    private void OnIsCopmputingChanged(object sender, PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(IsComputing));
    }

    public IEnumerable<IVerificationOutput> Outputs { get; }

    public bool IsComputing => Verifications.Any(v => v.IsComputing);

    public event EventHandler OutputsChanged
    {
        // Handlers are attached to each child, so the sender seen by a subscriber is the child,
        // not the composite.
        add
        {
            foreach (var v in Verifications)
                v.OutputsChanged += value;
        }
        remove
        {
            foreach (var v in Verifications)
                v.OutputsChanged -= value;
        }
    }

    public void Dispose()
    {
        foreach (var v in Verifications)
            v.Dispose();
    }
}
