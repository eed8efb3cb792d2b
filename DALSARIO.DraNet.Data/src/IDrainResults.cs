/*
 * Holds results as a list of lists of drain outputs and supports property change notification.
 */
namespace DALSARIO.DraNet.Data
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using DALSARIO.Networks.Data;

    public interface IDrainResults : INotifyPropertyChanged
    {
        List<List<DrainOutput>> Result { get; set; }
    }
}
