using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Superelevation;
using System.ComponentModel;
namespace DALSARIO.Road.Data.RoadStandards
{
    /// <summary>
    /// Represents an object whos design standards are governed by the <see cref="CurveStandardValues"/>.
    /// </summary>
    public interface ICurveStandardsConstrained : IRoadStandardsConstrained, INotifyPropertyChanged
    {
        /// <summary>
        /// Updates the proposed superelevation value with the specified proposed value and type. This is likely to be used when 
        /// a value has been updated interactively and the new values should be retained prior to further calculation. There can be
        /// only one proposed superelevation at any time, being associated to the most interactively updated value.
        /// </summary>
        /// <param name="proposedValue">The proposed value to set in the <see cref="ProposedSuperelevation"/></param>
        /// <param name="proposedType">The proposed type to set in the <see cref="ProposedSuperelevation"/></param>
        void UpdateProposedSuperelevation(double proposedValue, SuperelevationValueType proposedType);

        /// <summary>
        /// Provides access to the current <see cref="SuperelevationDefinition"/> associated to the design. 
        /// </summary>
        SuperelevationDefinition Superelevation { get; }

        /// <summary>
        /// Provides access to the proposed <see cref="SuperelevationDefinition"/> associated to the design.
        /// </summary>
        SuperelevationDefinition ProposedSuperelevation { get; }

        /// <summary>
        /// The calculated curve radius.
        /// </summary>
        double Radius { get; set; }

        /// <summary>
        /// Determines whether the PropertyChanged event should be executed.
        /// </summary>
        void Halt();

        /// <summary>
        /// Determines whether the PropertyChanged event should be allowed to execute.
        /// </summary>
        void Resume();

        /// <summary>
        /// Whether the design element is left or right turning.
        /// </summary>
        bool IsLeftTurning { get; }

        /// <summary>
        /// Provides access to the crossfall definition of the alignment.
        /// </summary>
        CrossfallDefinition CrossfallIn { get; }

        /// <summary>
        /// Gets the spiral leading into the curve.
        /// If no in-spiral exists, then the default value of null is returned.
        /// </summary>
        HorizontalSpiral SpiralIn { get; }

        /// <summary>
        /// Gets the spiral leading out of the curve.
        /// If no out-spiral exists, then the default value of null is returned.
        /// </summary>
        HorizontalSpiral SpiralOut { get; }

        /// <summary>
        /// Gets the road standard values that impact the effects of the curve.
        /// </summary>
        CurveStandardValues CurveStandardValues { get; }
    }

    /// <summary>
    /// Represents an object whos design standards are governed by the <see cref="RoadStandardValues"/>.
    /// </summary>
    public interface IRoadStandardsConstrained : INotifyPropertyChanged
    {
        /// <summary>
        /// The design speed, so referential transparency is maintained.
        /// This property is made writeable so it can be overriden to maintain a context due to referential
        /// transparency. </summary>
        int DesignSpeed { get; set; }
    }

    /// <summary>
    /// Represents an object whos  design standards are governed by the <see cref="VerticalStandardValues"/>.
    /// </summary>
    public interface IVerticalCurveStandardsConstrained 
        : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The design speed of the design element.
        /// </summary>
        int DesignSpeed { get; }

        /// <summary>
        /// The type of design considered (NSW, UK, QLD, etc.)
        /// </summary>
        RenviTra.Engine.Standards.DesignType DesignType { get; }

        /// <summary>
        /// The type of design (sag or crest).
        /// </summary>
        RenviTra.Engine.RoadVertCurveType CurveType { get; }
    }
}
