/*
 * Exposes navigation and measuring commands for one VectorDraw document by forwarding them to its
 * CommandAction, and tracks whether a pan is running. ActionStart sets IsPanning when the pan base
 * action starts, and ActionFinish clears it when an ActionPan finishes; each change raises
 * PropertyChanged.
 */
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.VectorDrawUtilities;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using VectorDraw.Professional.ActionUtility;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Serialize;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
	public class vdNavigationProvider : INavigationProvider, INotifyPropertyChanged
	{
		private bool _isPanning;
		private readonly vdDocument document;

		public vdNavigationProvider(vdDocument document)
		{
			this.document = document;
			document.ActionStart += OnActionStart;
			document.ActionFinish += OnActionFinish;
		}

		private void OnActionFinish(object sender, object action)
		{
			if (action is ActionPan)
			{
				IsPanning = false;
			}
		}

		public bool IsPanning
		{
			get => _isPanning;
			set
			{
				_isPanning = value;
				// Raised on every set, even when the value is unchanged.
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsPanning)));
			}
		}

		private void OnActionStart(object sender, string actionName, ref bool cancel)
		{
			// The start handler matches the pan by action name, while the finish handler matches
			// it by type.
			if (actionName.Equals("BaseAction_ActionPan"))
			{
				IsPanning = true;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void Distance()
		{
			document.CommandAction.cmdDistance();
		}

		public (bool, string) CanTransform()
        {
			// The extension is compared in lower case, so ".PDF" also passes; the returned tuple
			// holds the allowed flag and a message for the user.
			string ext = Path.GetExtension(document.FileName);
			if (ext.ToLower() != ".pdf")
            {
				return (false, "Only PDF file can be scaled");
			}
			return (true, "Scaling done!");
        }

		public void Transformation(double scale, double rotationDegree)
        {
			// The entities are transformed, then the document is updated and redrawn so the view
			// shows the change.
			document.Model.Entities.TransformBy(scale, rotationDegree);
			document.Update();
			document.Redraw(true);
        }
		public void MeasureArea()
		{
			document.CommandAction.CmdArea(null, null, out double area, out double perimeter);
			// Both values are shown with three decimals, so 12.34567 appears as 12.346.
			MessageBox.Show($"Area: {area:N3}, Perimeter: {perimeter:N3}");
		}

		public void ZoomIn()
		{
			// The zoom factors are not reciprocals: one ZoomIn followed by one ZoomOut gives a net
			// factor of 1.2 × 0.8 = 0.96.
			document.CommandAction.Zoom("s", 1.2, null);
		}

		public void ZoomOut()
		{
			document.CommandAction.Zoom("s", 0.8, null);
		}

		public void ZoomWindow()
		{
			document.CommandAction.Zoom("w", null, null);
		}

		public void ZoomExtents()
		{
			document.CommandAction.Zoom("e", null, null);
		}

		public void ZoomAll()
		{
			document.CommandAction.Zoom("a", null, null);
		}

		public void Pan()
		{
			document.CommandAction.Pan();
		}
	}
}
