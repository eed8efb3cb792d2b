/*
 * Exposes a line's arrow size as a layer property whose availability follows the source's
 * IsArrowSizeAvailable flag. The constructor subscribes to that flag through the weak-event
 * manager, and the handler below turns each change into an IsAvailable notification.
 */
using System;
using System.ComponentModel;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Various.LayerProperties
{
  public class ArrowProperty : Property
  {
    private LineProperties Source
    {
        get;
    }

    private static string ArrowPropertyName => nameof(LineProperties.ArrowSize);

    public ArrowProperty(string layerName, LineProperties source)
      : base(layerName, source, ArrowPropertyName)
    {
      Source = source;
      // The listener is registered only for IsArrowSizeAvailable, so other source changes do not
      // reach this handler through this subscription.
      PropertyChangedEventManager.AddListener(source, this, nameof(LineProperties.IsArrowSizeAvailable));
    }
    
    /// <summary>
    /// A change of IsArrowSizeAvailable on the source is raised again as IsAvailable. Every other
    /// event goes to the base class.
    /// </summary>
    public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
    {
      var args = e as PropertyChangedEventArgs;
      if (args != null)
      {
        if (args.PropertyName == nameof(LineProperties.IsArrowSizeAvailable))
        {
          RaisePropertyChanged(nameof(IsAvailable));
          return true;
        }
      }

      return base.ReceiveWeakEvent(managerType, sender, e);
    }

    /// <summary>
    /// This is read from the source on every access, so it holds the new value when the forwarded
    /// notification arrives.
    /// </summary>
    public override bool IsAvailable => Source.IsArrowSizeAvailable;
  }
}
