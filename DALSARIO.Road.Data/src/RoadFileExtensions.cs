/*
 * Registers m2road as the road project file extension, with mroad as the legacy one.
 */
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.Road.Data
{
   public class RoadFileExtensions : FileExtensionsWithLegacy
   {      
      public const string LegacyExtension = "mroad";
      public const string RoadProjectFileExtension = "m2road";
      public RoadFileExtensions() : base(RoadProjectFileExtension,LegacyExtension)
      {
      }
   }
}
