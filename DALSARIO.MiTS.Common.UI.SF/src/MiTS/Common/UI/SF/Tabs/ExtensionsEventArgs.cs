/*
 * Carries the one document extension being added or removed in ExtensionCollection's events.
 */
using System;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
	public class ExtensionsEventArgs : EventArgs
	{
		public IDocumentExtension Extensions { get; }

		public ExtensionsEventArgs(IDocumentExtension extension)
		{
			Extensions = extension;
		}
	}
}
