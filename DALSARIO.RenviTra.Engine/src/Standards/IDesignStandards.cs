namespace DALSARIO.RenviTra.Engine.Standards
{
    /// <summary>
    /// Contains a fast getter method in class 
    /// </summary>
    public interface IDesignStandards
    {
        /// <summary>
        /// Gets a design standards item based on road category and type of location 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cat"></param>
        /// <returns></returns>
        DesignStandard GetItem(string type, RoadCategory cat);

        /// <summary>
        /// Returns a list of allowable speeds
        /// </summary>
        /// <returns></returns>
        int[] GetAllowableSpeeds();
    }
}
