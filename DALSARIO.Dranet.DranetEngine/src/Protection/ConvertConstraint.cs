/*
 * Builds a DrainDesignConstraint from the design parameters. The velocity limits go through the
 * dongle Execute call selected by FileID, and the returned values are used. Ground gradient,
 * cover, depth and cascading settings are converted or copied straight from the parameters.
 * ConstraintResult stays null until Generate has run.
 */
using System.Runtime.InteropServices;
using DALSARIO.Communication.PcEnd;
using Models = DALSARIO.Parameters.DraNet;


namespace DALSARIO.Dranet.DranetEngine.Protection
{
	class ConvertConstraint : IPcExf
	{
		/// <summary>
		/// Field order and types form the layout handed to Execute, so reordering or retyping
		/// fields changes what is sent.
		/// </summary>
		private struct _dataIn
		{
			public _dataIn(double minDepth, double maxInverGradient, double minInverseGradient, double minVelocity, double maxVelocity)
			{
				// Every double is narrowed to float here.
				MinDepth = (float)minDepth;
				MaxInverseGradient = (float)maxInverGradient;
				MinInverseGradient = (float)minInverseGradient;
				MaxVelocity = (float)maxVelocity;
				MinVelocity = (float)minVelocity;
			}
			public float MinDepth;
			public float MaxInverseGradient;
			public float MinInverseGradient;
			public float MaxVelocity;
			public float MinVelocity;
		}

		private struct _data_out
		{
			public float MinDepth;
			public float MaxGradient;
			public float MinGradient;
			public float MaxVelocity;
			public float MinVelocity;

			/// <summary>
			/// Fixed four-byte array, so the marshalled reply has a constant size.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			byte[] randomNumber;
		}

		Models.Design ParaDesign;
		Models.Drain.DrainTypes DrainTypes;

		public ConvertConstraint(Models.Design paraDesign, Models.Drain.DrainTypes paraDrainTypes)
		{
			ParaDesign = paraDesign;
			DrainTypes = paraDrainTypes;
		}

		public DrainDesignConstraint ConstraintResult { get; private set; }

		public string FileID => "3204";

		public void Generate()
		{
			// MinDepth is sent as 0. Note the parameter order: minVelocity comes before
			// maxVelocity.
			var dataIn = new _dataIn(0, ParaDesign.MaxInverseGradient, ParaDesign.MinInverseGradient, ParaDesign.MinVelocity,
				ParaDesign.MaxVelocity);

			// Of the reply, only MaxVelocity and MinVelocity are used below.
			var data = Communication.DongleInstance.Instance.Execute<_data_out>(FileID, dataIn);

			// The gradient is stored as its reciprocal, so 50 becomes 0.02 and 0 becomes infinity.
			ConstraintResult = new DrainDesignConstraint()
			{
				MaxGroundLevelGradient = 1 / ParaDesign.MaxGroundLevelGradient,
				MaxVelocity = data.MaxVelocity,
				MinVelocity = data.MinVelocity,
				MinimumCoverCulvert = ParaDesign.MinCoverCulvert * 1000, //Convert to mm
				MaxDepth = ParaDesign.MaxDepthCulvert * 1000, //Convert to mm,
				CascadingDrainApply = ParaDesign.CascadingDrainApply ? CascadingOptionEnum.AlwaysApply : CascadingOptionEnum.AlwaysDont,
				CascadingDrop = ParaDesign.CascadingDrop
			};
		}
	}
}
