/*
 * Packs six show/hide flags for parts of a drawing frame into one BitArray, one bit per flag at a
 * fixed index from 0 to 5. The constructor fills the bits from optional arguments in that index
 * order. A default value, such as default(VDFrameLayoutStyle) or a fresh array element, skips the
 * constructor and leaves the array null. For that reason every property accessor calls
 * ensureVarInit before it reads or writes its bit.
 */
using System.Collections;

namespace DALSARIO.VectorDrawUtilities
{
    public struct VDFrameLayoutStyle
    {

        #region private fields

        /// <summary>
        /// Bit order matches the constructor arguments: 0 command line, 1 layout tab, 2 property
        /// grid, 3 status bar, 4 horizontal scroll, 5 vertical scroll; null until the constructor
        /// or ensureVarInit runs.
        /// </summary>
        private BitArray m_ba;

        #endregion

        #region constructors

        /// <summary>
        /// All parameters are optional, so new VDFrameLayoutStyle(StatusBar: true) sets only bit 3
        /// and leaves the other five false.
        /// </summary>
        public
        VDFrameLayoutStyle(bool CommandLine = false,
                                   bool LayoutTab = false,
                                   bool PropertyGrid = false,
                                   bool StatusBar = false,
                                   bool HorizontalScroll = false,
                                   bool VerticalScroll = false)
        {
            m_ba = new BitArray(new bool[] { CommandLine,//0
                                                 LayoutTab,//1
                                                 PropertyGrid,//2
                                                 StatusBar,//3
                                                 HorizontalScroll,//4
                                                 VerticalScroll//5
            });
        }

        #endregion

        #region private methods
        /// <summary>
        /// Creates six false bits only when m_ba is null and keeps an existing array, so earlier
        /// settings survive; without it any property on a default value would throw
        /// NullReferenceException.
        /// </summary>
        private void ensureVarInit()
        {
            m_ba = m_ba ?? new BitArray(6, false);
        }

        #endregion

        #region properties
        /// <summary>
        /// Each property below follows this pattern with its own fixed index, so reading a default
        /// value yields false rather than failing.
        /// </summary>
        public bool ShowCommandLine
        {
            get
            {
                ensureVarInit();
                return m_ba[0];
            }

            set
            {
                ensureVarInit();
                m_ba[0] = value;
            }
        }

        public bool ShowLayoutTab
        {
            get
            {
                ensureVarInit();
                return m_ba[1];
            }

            set
            {
                ensureVarInit();
                m_ba[1] = value;
            }
        }

        public bool ShowPropertyGrid
        {
            get
            {
                ensureVarInit();
                return m_ba[2];
            }

            set
            {
                ensureVarInit();
                m_ba[2] = value;
            }
        }

        public bool ShowStatusBar
        {
            get
            {
                ensureVarInit();
                return m_ba[3];
            }

            set
            {
                ensureVarInit();
                m_ba[3] = value;
            }
        }

        public bool ShowHorizontalScroll
        {
            get
            {
                ensureVarInit();
                return m_ba[4];
            }

            set
            {
                ensureVarInit();
                m_ba[4] = value;
            }
        }

        public bool ShowVerticalScroll
        {
            get
            {
                ensureVarInit();
                return m_ba[5];
            }

            set
            {
                ensureVarInit();
                m_ba[5] = value;
            }
        }




        #endregion



    }


}
