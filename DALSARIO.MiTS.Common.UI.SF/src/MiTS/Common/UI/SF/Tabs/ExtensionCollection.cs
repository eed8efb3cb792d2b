/*
 * Keeps Extensions as a converted, index-aligned mirror of the Source sequence of view-model
 * extensions. Each source item is passed through Converter to become a document extension. A new
 * Source clears and rebuilds the mirror, while change notifications from an observable Source are
 * replayed as removals and insertions at the same indices. ExtensionRemoving fires before an item
 * leaves, ExtensionAdded after it enters, and SourceChanging and SourceChanged bracket a Source
 * swap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.VM.Renderers;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
	public class ExtensionCollection : FrameworkElement
	{
		public static readonly DependencyProperty SourceProperty =
			DependencyProperty.Register("Source", typeof(IEnumerable<IDocumentVMExtension>), typeof(ExtensionCollection),
				new FrameworkPropertyMetadata(null, OnSourceChanged));

		public IEnumerable<IDocumentVMExtension> Source
		{
			get { return (IEnumerable<IDocumentVMExtension>) GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		/// <summary>
		/// Runs on every Source change, including to or from null. The old mirror is emptied and
		/// unsubscribed before the new sequence is converted, so Extensions never mixes items from
		/// two sources. Converter must already be set when a non-null Source arrives.
		/// </summary>
		private static void OnSourceChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var extension = sender as ExtensionCollection;
			if (extension != null)
			{
				extension.SourceChanging?.Invoke(extension, EventArgs.Empty);

				var oldValue = e.OldValue as IEnumerable<IDocumentVMExtension>;
				if (oldValue != null)
				{
					foreach (var ext in extension.Extensions)
						extension.ExtensionRemoving?.Invoke(extension, new ExtensionsEventArgs(ext));
					extension.Extensions.Clear();

					// The weak-event manager keeps the source collection from holding this element
					// alive through the handler.
					var observable = oldValue as INotifyCollectionChanged;
					if (observable != null)
						CollectionChangedEventManager.RemoveHandler(observable, extension.OnCollectionChanged);
				}

				var newValue = e.NewValue as IEnumerable<IDocumentVMExtension>;
				if (newValue != null)
				{
					// Select is lazy, so each item is converted just before it is added and
					// announced.
					var docExts = newValue.Select(extension.DoConvert);
					foreach (var docExt in docExts)
					{
						extension.Extensions.Add(docExt);
						extension.ExtensionAdded?.Invoke(extension, new ExtensionsEventArgs(docExt));
					}

					var observable = newValue as INotifyCollectionChanged;
					if (observable != null)
						CollectionChangedEventManager.AddHandler(observable, extension.OnCollectionChanged);
				}

				extension.SourceChanged?.Invoke(extension, EventArgs.Empty);
			}
		}

		public event EventHandler SourceChanging;
		public event EventHandler SourceChanged;

		/// <summary>
		/// Removals and insertions reuse the source's indices, so Extensions must hold one
		/// converted item per Source item in the same order. Reset reconverts the whole Source.
		/// </summary>
		private void OnCollectionChangedInternal(NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				foreach (var extension in Extensions)
					ExtensionRemoving?.Invoke(this, new ExtensionsEventArgs(extension));
				Extensions.Clear();

				var exts = Source.Select(DoConvert);
				foreach (var ext in exts)
				{
					Extensions.Add(ext);
					ExtensionAdded?.Invoke(this, new ExtensionsEventArgs(ext));
				}
			}
			else
			{
				if (e.OldItems != null)
				{
					for (var extensionIndex = 0; extensionIndex < e.OldItems.Count; extensionIndex++)
					{
						ExtensionRemoving?.Invoke(this, new ExtensionsEventArgs(Extensions[e.OldStartingIndex + extensionIndex]));
					}

					// Every ExtensionRemoving handler sees its item before anything is removed.
					// Removing at the same start index drops the next old item as the rest shift
					// down; for example, start 2 with 3 items removes original indices 2, 3 and 4.
					for (var extensionIndex = 0; extensionIndex < e.OldItems.Count; extensionIndex++)
					{
						Extensions.RemoveAt(e.OldStartingIndex);
					}
				}

				// A Move or Replace carries both OldItems and NewItems, so it runs as the removal
				// above followed by these insertions.
				if (e.NewItems != null)
				{
					for (var extensionIndex = 0; extensionIndex < e.NewItems.Count; extensionIndex++)
					{
						var ext = DoConvert(e.NewItems[extensionIndex]);
						Extensions.Insert(e.NewStartingIndex + extensionIndex, ext);
						ExtensionAdded?.Invoke(this, new ExtensionsEventArgs(ext));
					}
				}
			}
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			Dispatcher.Invoker(() => OnCollectionChangedInternal(e));
		}

		private IDocumentExtension DoConvert(object source)
		{
			return (IDocumentExtension) Converter.Convert(source, typeof(IDocumentExtension), null, CultureInfo.CurrentCulture);
		}

		public static readonly DependencyProperty ConverterProperty =
			DependencyProperty.Register("Converter", typeof(IValueConverter), typeof(ExtensionCollection));

		public IValueConverter Converter
		{
			get { return (IValueConverter) GetValue(ConverterProperty); }
			set { SetValue(ConverterProperty, value); }
		}

		/// <summary>
		/// Only this class should change the list, or its index mapping to Source breaks.
		/// </summary>
		public IObservableList<IDocumentExtension> Extensions { get; }

		public ExtensionCollection()
		{
			Extensions = new ObservableCollectionEx<IDocumentExtension>();
		}

		public event EventHandler<ExtensionsEventArgs> ExtensionAdded;
		public event EventHandler<ExtensionsEventArgs> ExtensionRemoving;
	}
}
