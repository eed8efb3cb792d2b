/*
 * Holds the terrain meshing settings: meshing method, interpolation technique, mesh size, survey
 * point limit, and whether all surveyor points are used. The constructor loads the defaults, and
 * serialization stores the values. A small extension gives a text name for an interpolation
 * technique.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.EW3D;
using System;

namespace DALSARIO.EW3D.Data.Parameters.Design
{
    public static class InterpolationTechniqueExt
    {
        /// <summary>
        /// Returns the literal "Cubic" for the Cubic member and the enum's own name for every other
        /// value.
        /// </summary>
        public static string GetLegacyString(this InterpolationTechnique tech)
        {
            if (tech == InterpolationTechnique.Cubic)
                return "Cubic";

            return tech.ToString();
        }
    }

    public class TerrainGeneration : ObservableObject, IMESSerializable, IDesignParameter
    {
        public TerrainGeneration()
        {
            LoadDefaults();
        }

        public bool UseAllSurveyorPoints
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public MeshingMethod MeshingMethod
        {
            get { return Get<MeshingMethod>(); }
            set { Set(value); }
        }

        public InterpolationTechnique InterpolationTechnique
        {
            get { return Get<InterpolationTechnique>(); }
            set { Set(value); }
        }

        public int MeshSize
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public int MaxSurveyPoint
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public uint Version
        {
            get { return 2; }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(MeshingMethod);
            writer.Write(MaxSurveyPoint);
            writer.Write(InterpolationTechnique);
            writer.Write(MeshSize);
            writer.Write(UseAllSurveyorPoints);
        }

        /// <summary>
        /// Reads the fields in the order Serialize writes them. The meshing method comes back as a
        /// 32-bit integer cast to the enum, and the interpolation technique comes back through
        /// ReadEnum.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            MeshingMethod = (MeshingMethod)reader.ReadInt32();
            MaxSurveyPoint = reader.ReadInt32();
            InterpolationTechnique =reader.ReadEnum<InterpolationTechnique>();
            MeshSize = reader.ReadInt32();

            // Version 1 data ends after MeshSize, so UseAllSurveyorPoints keeps the value it had
            // before the call.
            if (version == 1)
                return;

            UseAllSurveyorPoints = reader.ReadBoolean();
        }
       

        /// <summary>
        /// UseAllSurveyorPoints is not set here.
        /// </summary>
        public void LoadDefaults()
        {
            MeshingMethod = MeshingMethod.TIN;
            InterpolationTechnique = InterpolationTechnique.Quadratic;
            MeshSize = 10000;
            MaxSurveyPoint = 500000;
        }
    }
}
