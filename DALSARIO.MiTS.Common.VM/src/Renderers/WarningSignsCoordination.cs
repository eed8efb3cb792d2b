/*
 * Routes mouse moves and releases to registered warning-sign handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public class WarningSignsCoordination
  {
    private readonly List<IWarningSigns> _signs = new();
    private int eventCount;

    public void Register(IWarningSigns signs)
    {
      _signs.Add(signs);
    }

    public void Unregister(IWarningSigns signs)
    {
      _signs.Remove(signs);
    }

    public void OnMouseMove()
    {
      if (eventCount == 0)
      {
        // Signs are asked newest first and the loop stops at the first that reports the event
        // handled; the explicit type argument selects LINQ's Reverse, which leaves _signs in its
        // original order, instead of List.Reverse.
        foreach (var s in _signs.Reverse<IWarningSigns>())
          if (s.HandleMouseMove())
            break;
      }
      else
      {
        eventCount = (eventCount + 1) % _signs.Count;
      }
    }

    public void OnMouseUp(MouseClickButton e)
    {
      if (eventCount == 0)
      {
        foreach (var s in _signs.Reverse<IWarningSigns>())
          if (s.HandleMouseUp(e))
            break;
      }
      else
      {
        eventCount = (eventCount + 1) % _signs.Count;
      }
    }
  }
}
