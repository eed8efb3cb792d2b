using DALSARIO.Library.Mvvm.DataStructures;

namespace DALSARIO.Road.Data.Entities.CrossSections
{
    /// <summary>
    /// The user-defined cross sections of one road.
    /// </summary>
    public class CrossSections : ObservableCollectionEx<CrossSection>
    {
    }
}
