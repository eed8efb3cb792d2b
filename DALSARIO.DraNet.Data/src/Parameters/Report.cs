/*
 * Holds five named report text styles (header, footer, paragraph and two heading levels) with
 * fixed defaults, and persists them in a set order.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;


namespace DALSARIO.DraNet.Data.Parameters
{
	public class Report : IMESSerializable
	{
		public Report()
		{
			Header = new TextStyle("Header") { FontSize = 8, Color = System.Windows.Media.Colors.Gray };
			Footer = new TextStyle("Footer") { FontSize = 8, Color = System.Windows.Media.Colors.Gray };
			Paragraph = new TextStyle("Paragraph Text");
			// Heading 2 sets only colour and bold, so its size is TextStyle's default; Paragraph
			// keeps every default.
			Heading1 = new TextStyle("Heading 1")
			{
				FontSize = 14,
				Color = System.Windows.Media.Colors.DarkRed,
				Bold = true,
			};
			Heading2 = new TextStyle("Heading 2")
			{
				Color = System.Windows.Media.Colors.DarkBlue,
				Bold = true,
			};
		}

		/// <summary>
		/// Yields the headings before Paragraph, unlike the serialized order; the stored layout is
		/// fixed by Serialize and Deserialize, so reordering this does not affect files.
		/// </summary>
		public IEnumerable<TextStyle> All
		{
			get
			{
				yield return Header;
				yield return Footer;
				yield return Heading1;
				yield return Heading2;
				yield return Paragraph;
			}
		}

		public TextStyle Header { get; }
		public TextStyle Footer { get; }
		public TextStyle Paragraph { get; }

		public TextStyle Heading1 { get; }

		public TextStyle Heading2 { get; }

		#region IMESSerializable Implementation
		uint IMESSerializable.Version => 1;

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(Header);
			writer.Write(Footer);
			writer.Write(Paragraph);
			writer.Write(Heading1);
			writer.Write(Heading2);
		}

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			// Styles are read into the existing objects in the same order Serialize wrote them.
			reader.ReadObject(Header);
			reader.ReadObject(Footer);
			reader.ReadObject(Paragraph);
			reader.ReadObject(Heading1);
			reader.ReadObject(Heading2);
		}
		#endregion
	}
}
