using DALSARIO.Protection.Hardlock;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Protection.Utils
{
    /// <summary>
    /// A set of apps as the app-enum program file answers it: bit (int)app of SelectionByte is set
    /// for each app in the list.
    /// </summary>
    public class AppSelection
    {
        public AppSelection(List<AppEnum> apps, int byteCount)
        {
            var bits = new BitArray(byteCount * 8);
            foreach (var app in apps)
                bits[(int)app] = true;
            SelectionByte = new byte[byteCount];
            bits.CopyTo(SelectionByte, 0);
        }

        /// <summary>
        /// Just long enough for every app.
        /// </summary>
        public AppSelection(List<AppEnum> apps)
            : this(apps, System.Enum.GetValues(typeof(AppEnum)).Cast<int>().Max() / 8 + 1)
        {
        }

        public byte[] SelectionByte { get; }
    }
}
