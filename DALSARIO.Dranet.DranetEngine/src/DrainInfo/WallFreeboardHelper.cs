using System;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    // the low detail of this class is given for my future reference, if we face any confusion regarding wall height, freeboard
    // drain height

    // We have a drain with Height d,  and its wall height w. 
    // W defines the height of wall.
    // F defines the freeboard, which is the clear distance between top of wall and water level. 

    // There is possibility that w could be zero or negative, but generally, w is bigger than zero. 
    // Generally, f is smaller than w.

    // We know hydraulic area of section is equivalent to height * between both walls, which is w + d. 

    // Higher the drain, bigger is its hydraulic area with drain sidewalls, wider the flow, bigger is its wetted area. 

    // by increasing f to bigger than w, we reach a point that the hydraulic area is constant and equal to w * drain wdith + F * drainwidth
    // which is the constraint for drain hydraulics.

    // There is always a limit for us to know the maximum height by which the maximum flow is achieved in the drain.  at this deciding point
    // maximum height is achieved. by increasing F beyond that, it does not matter that mch and cannot contribute to
    // the hydraulics of drain. Because if we increase the F, we need to lower drain height. 

    // in this class, we are going to find out what is minimum height of drain so that the hydraulic area always respect 
    // F constraint, which is fill area smaller than w * width by F drain width. 

    public class WallFreeboardHelper
    {
        /// <summary>
        /// A NaN wall height is treated as 0, so the splits below always come out as numbers.
        /// </summary>
        readonly private double _wallHeight;
        readonly private double _freeboard;
        readonly double _drainHeight;

        public WallFreeboardHelper(double wallHeight, double freeboard, double drainHeight)
        {
            _wallHeight = wallHeight;
            if (double.IsNaN(_wallHeight))
                _wallHeight = 0;


            _freeboard = freeboard;
            _drainHeight = drainHeight;
        }

        // water level can rise either as a result of drain height if F smaller than W. 
        // removing imaginary wall portion from freeboard. 
        // I called it FBWall and it means amount of freeboard which is above ground level.
        public double FBWall => Math.Min(_wallHeight, _freeboard);


        // the wall height that remain after subtracting F from it. 
        public double RemainingWallHeight => _wallHeight - FBWall;

        // the remaining F 
        public double FBDrain => _freeboard - FBWall;

        // what is the remain from subtracting F from drain height. 
        public double RemainingDrainHeight => _drainHeight - FBDrain;

        /// <summary>
        /// how much of drain depth should be multiplied to drain width, to get the clear area above freeboard. 
        /// </summary>
        public double WidthRatio =>  ComputeWidthRatio(_drainHeight - FBDrain);
        /// <summary>
        /// _drainHeight equal to 0 gives a division by zero, returning infinity or NaN.
        /// </summary>
        public double ComputeWidthRatio(double d) => d / _drainHeight;
    }
}
