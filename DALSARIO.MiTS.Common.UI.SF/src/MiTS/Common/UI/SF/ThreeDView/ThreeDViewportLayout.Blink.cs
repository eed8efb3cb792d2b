using System.Linq;
using devDept.Eyeshot.Entities;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    public partial class ThreeDViewportLayout
    {
        /// <summary>
        /// Timer callback: shows and hides the coloured clones of the clashing entities every
        /// interval, and removes them once the blinking has lasted its full duration.
        /// </summary>
        private void Blink(object state)
        {
            var clones = ((System.Collections.Generic.List<Entity>)state).ToList();
            timerElapsed += intervalMs;
            bool finished = timerElapsed >= blinkedDuration;
            showEntity = !showEntity && !finished;

            Dispatcher.Invoke(() =>
            {
                foreach (var clone in clones)
                {
                    if (showEntity && !Entities.Contains(clone)) Entities.Add(clone);
                    else if (!showEntity) Entities.Remove(clone);
                }
                Invalidate();
            });

            if (finished) blinkTimer?.Dispose();
        }
    }
}
