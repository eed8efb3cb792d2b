/*
 * Maps a speed and a location type to a minimum curve radius using one of two fixed step tables.
 * GetMinRadius only chooses the table. Each table rounds the speed down to a ten-wide band from 30
 * to 120 and returns that band's radius, so no state is kept between calls.
 */
namespace DALSARIO.RenviTra.Engine.Standards.V1
{
    public class CurveRoadRadius : ICurveRoadRadius
    {
        public CurveRoadRadius()
        {
        }

        public int GetMinRadius(int speed, TypeOfLocation e)
        {
            // Only Rural selects the rural table; every other TypeOfLocation value falls through
            // to the urban one.
            if(e == TypeOfLocation.Rural)
            {
                return getRuralMinRadius(speed);
            } else
            {
                return getUrbanMinRadius(speed);
            }
        }

        private int getUrbanMinRadius(int speed)
        {
            // Checks run from the highest band down, so the first threshold met wins. Speed 85
            // passes 80 and gets 280, and any speed from 120 up gets 710.
            if (speed >= 120)
            {
                return 710;
            }
            else if (speed >= 110)
            {
                return 560;
            }
            else if (speed >= 100)
            {
                return 465;
            }
            else if (speed >= 90)
            {
                return 335;
            }
            else if (speed >= 80)
            {
                return 280;
            }
            else if (speed >= 70)
            {
                return 195;
            }
            else if (speed >= 60)
            {
                return 150;
            }
            else if (speed >= 50)
            {
                return 100;
            }
            else if (speed >= 40)
            {
                return 60;
            }
            else if (speed >= 30)
            {
                return 35;
            }
            else
            {
                // Speeds below 30, including zero and negatives, get 15, the same floor as the
                // rural table.
                return 15;
            }
        }

        /// <summary>
        /// Uses the same bands as the urban table, but each band from 30 up gives a smaller radius:
        /// 85 gives 230 here, against 280 urban.
        /// </summary>
        private int getRuralMinRadius( int speed)
        {
            if (speed >= 120)
            {
                return 570;
            }
            else if (speed >= 110)
            {
                return 500;
            }
            else if (speed >= 100)
            {
                return 375;
            }
            else if (speed >= 90)
            {
                return 305;
            }
            else if (speed >= 80)
            {
                return 230;
            }
            else if (speed >= 70)
            {
                return 175;
            }
            else if (speed >= 60)
            {
                return 125;
            }
            else if (speed >= 50)
            {
                return 85;
            }
            else if (speed >= 40)
            {
                return 50;
            }
            else if (speed >= 30)
            {
                return 30;
            }
            else
            {
                return 15;
            }
        }
    }
}
