namespace DALSARIO.Parameters.Road.Drain
{
    #region

    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    ///     The converter class for drain type.
    /// </summary>
    public class DrainTypeStringConverter
    {
        #region Public Methods and Operators

        /// <summary>
        /// These short codes are separate from the display names below. Every enum value needs a
        /// case here, or it throws.
        /// </summary>
        public static string ToShortString(DrainType type)
        {
            switch (type)
            {
                case DrainType.HalfRound:
                    return "HR";
                case DrainType.Box:
                    return "BOXD";
                case DrainType.VShape:
                    return "VD";
                case DrainType.Block:
                    return "BD";
                case DrainType.Trapezoid:
                    return "TD";
            }

            throw new Exception("Drain type not found!");
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <exception cref="System.Exception">Drain type not found!</exception>
        public static string ToString(DrainType type)
        {
            switch (type)
            {
                case DrainType.HalfRound:
                    return "Half Round";
                case DrainType.Box:
                    return "Box";
                case DrainType.VShape:
                    return "V-Shape";
                case DrainType.Block:
                    return "Block";
                case DrainType.Trapezoid:
                    return "Trapezoid";
            }

            throw new Exception("Drain type not found!");
        }

        /// <summary>
        ///     Convert a string value to a drain type enum.
        /// </summary>
        /// <param name="str">The input string</param>
        /// <returns>A drain type</returns>
        public static DrainType FromString(string str)
        {
            switch (str)
            {
                case "Half Round":
                    return DrainType.HalfRound;
                case "Box":
                    return DrainType.Box;
                case "V-Shape":
                    return DrainType.VShape;
                case "Block":
                    return DrainType.Block;
                case "Trapezoid":
                    return DrainType.Trapezoid;
            }

            throw new Exception("Drain type not found!");
        }

        /// <summary>
        ///     Convert the drain types to a list of enums.
        /// </summary>
        /// <returns>A list of enums</returns>
        public static List<DrainType> DrainEnum => new List<DrainType>()
                                                   {
                                                       DrainType.HalfRound,
                                                       DrainType.Box,
                                                       DrainType.VShape,
                                                       DrainType.Block,
                                                       DrainType.Trapezoid
                                                   };

        /// <summary>
        ///     Convert the drain types to a list of strings.
        /// </summary>
        /// <returns>A list of strings</returns>
        public static List<string> DrainStr => new List<string>()
                                               {
                                                   "Half Round", "Box", "V-Shape", "Block", "Trapezoid"
                                               };

        #endregion
    }
}
