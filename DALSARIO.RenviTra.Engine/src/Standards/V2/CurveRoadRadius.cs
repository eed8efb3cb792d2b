/*
 * Returns a minimum curve radius for a design speed from two step tables, one for Rural and one
 * for every other location type. Each table checks thresholds from the highest down and takes the
 * first one the speed reaches, so a speed between steps gets the lower step's radius.
 */
namespace DALSARIO.RenviTra.Engine.Standards.V2
{
    public class CurveRoadRadius : ICurveRoadRadius
    {
        public int GetMinRadius(int speed, TypeOfLocation e)
        {
            // Any location type other than Rural uses the urban table.
            if (e == TypeOfLocation.Rural)
            {
                return getRuralMinRadius(speed);
            }
            else
            {
                return getUrbanMinRadius(speed);
            }
        }

        private int getUrbanMinRadius(int speed)
        {
            // For example, 85 reaches 80 but not 100, so it gives 250; any speed below 30,
            // including zero or a negative speed, gives 15.
            if (speed >= 100)
            {
                return 435;
            }
            else if (speed >= 80)
            {
                return 250;
            }
            else if (speed >= 70)
            {
                return 195;
            }
            else if (speed >= 60)
            {
                return 135;
            }
            else if (speed >= 50)
            {
                return 90;
            }
            else if (speed >= 40)
            {
                return 55;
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

        private int getRuralMinRadius(int speed)
        {
            // For example, 110 gives 360 and 130 gives 595, while speeds below 30 give 10.
            if (speed >= 120)
            {
                return 595;
            }
            else if (speed >= 100)
            {
                return 360;
            }
            else if (speed >= 90)
            {
                return 275;
            }
            else if (speed >= 80)
            {
                return 210;
            }
            else if (speed >= 70)
            {
                return 160;
            }
            else if (speed >= 60)
            {
                return 115;
            }
            else if (speed >= 50)
            {
                return 75;
            }
            else if (speed >= 40)
            {
                return 45;
            }
            else if (speed >= 30)
            {
                return 25;
            }
            else
            {
                return 10;
            }
        }
    }
}
