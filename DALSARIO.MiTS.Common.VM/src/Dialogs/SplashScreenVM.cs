/*
 * Supplies the splash screen with positioned text entries. The factory builds them from the entry
 * assembly's version and from the year in its PE linker timestamp. `GetLinkerTime` reads the first
 * 2048 bytes of the assembly file. It takes the PE header offset from byte 60 of the DOS header
 * and the timestamp 8 bytes into that header. The value is seconds since the Unix epoch, converted
 * to the given time zone or to local time. `Status` is a notifying string for the current loading
 * message.
 */
using DALSARIO.Library.Mvvm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class SplashScreenVM : ObservableObject
	{
		private readonly ISplashScreenTextsFactory _textFactory;

		public SplashScreenVM(ISplashScreenTextsFactory textFactory)
		{
			_textFactory = textFactory;
		}

		private Assembly Executable => Assembly.GetEntryAssembly();

		public IEnumerable<TextEntry> Texts => _textFactory.GetTexts(Executable.GetName().Version, GetLinkerTime(Executable).Year);


		public static DateTime GetLinkerTime(Assembly assembly, TimeZoneInfo target = null)
		{
			var filePath = assembly.Location;
			const int c_PeHeaderOffset = 60;
			const int c_LinkerTimestampOffset = 8;

			// The PE header offset plus 12 must fall within these 2048 bytes, or `BitConverter`
			// throws.
			var buffer = new byte[2048];

			using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				stream.Read(buffer, 0, 2048);

			var offset = BitConverter.ToInt32(buffer, c_PeHeaderOffset);
			var secondsSince1970 = BitConverter.ToInt32(buffer, offset + c_LinkerTimestampOffset);
			var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

			var linkTimeUtc = epoch.AddSeconds(secondsSince1970);

			// With no target zone given, the local zone of the machine is used.
			var tz = target ?? TimeZoneInfo.Local;
			var localTime = TimeZoneInfo.ConvertTimeFromUtc(linkTimeUtc, tz);

			return localTime;
		}

		public string Status
		{
			get => Get<string>();
			set => Set(value);
		}

		public class TextEntry
		{
			public string Text { get; set; }

			public double Left { get; set; }

			public double Top { get; set; }

			public string Font { get; set; }

			public Color Color { get; set; }

			public double Size { get; set; }

			public bool Bold { get; set; }

			/// <summary>
			/// Defaults to 1, so entries that never set it are drawn unstretched.
			/// </summary>
			public double StretchFactor { get; set; } = 1;

			public bool IsCentered { get; set; }
		}
	}
}
