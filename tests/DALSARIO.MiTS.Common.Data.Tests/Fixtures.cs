using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.Binary;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.Data.Tests
{
    /// <summary>A folder of its own under the temp folder, removed afterwards.</summary>
    public sealed class TempDir : IDisposable
    {
        /// <summary>
        /// A Guid in "N" format gives 32 hex digits, so tests running in parallel never share a
        /// folder.
        /// </summary>
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mits-" + Guid.NewGuid().ToString("N"));

        public TempDir() => Directory.CreateDirectory(Path);

        public string File(string name, string text = null)
        {
            var file = System.IO.Path.Combine(Path, name);
            // Creates any subfolders given in the name, for example "sub/a.txt".
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            // With null text only the path is returned and no file is made, while "" makes an
            // empty file.
            if (text != null) System.IO.File.WriteAllText(file, text);
            return file;
        }

        public void Dispose() => Directory.Delete(Path, true);
    }

    /// <summary>Points ErrorLogger.OutputDirectory, where settings and lists are kept, at a temp folder.</summary>
    public sealed class LogDir : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this keeps the directory in use
        /// before it is redirected.
        /// </summary>
        private readonly string _previous = ErrorLogger.OutputDirectory;

        public TempDir Dir { get; } = new TempDir();

        public LogDir() => ErrorLogger.OutputDirectory = Dir.Path;

        public void Dispose()
        {
            // The old directory is restored before the folder is deleted.
            ErrorLogger.OutputDirectory = _previous;
            Dir.Dispose();
        }
    }

    public static class Serializers
    {
        /// <summary>
        /// Each access builds a new serializer.
        /// </summary>
        public static ISerializer Binary => new Serializer<BinaryWriter, BinaryReader>(new BinarySerializationConfig());
    }

    /// <summary>A marked polygonal entity, such as a catchment.</summary>
    public class Plot : IPolygonShape, IMarkedEntity, INotifyPropertyChanged
    {
        private PolygonD _shape;
        private string _mark;

        public Plot(string mark, params (double, double)[] points)
        {
            _mark = mark;
            _shape = Outline(points);
        }

        public static PolygonD Outline(params (double X, double Y)[] points) => new PolygonD(points.Select(p => new PointD(p.X, p.Y)).ToList());

        public PolygonD Shape
        {
            get => _shape;
            // Raises PropertyChanged even when the value is the same.
            set { _shape = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Shape))); }
        }

        public string Mark
        {
            get => _mark;
            set { _mark = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Mark))); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Point edits change the list in place and raise no PropertyChanged.
        /// </summary>
        public void InsertPoint(int index, PointD position) => _shape.PointList.Insert(index, position);

        public void RemovePoint(int index) => _shape.PointList.RemoveAt(index);

        public void MovePoint(int index, PointD destination) => _shape.PointList[index] = destination;
    }

    /// <summary>Records what the verifications ask it to display.</summary>
    public class Displays : IEntityDisplayFactory<Plot>, IEntityDisplayFactory<IEnumerable<Plot>>
    {
        public List<string> Shown { get; } = new List<string>();

        public IEntityDisplay Create(Plot entity) => new Shower(() => Shown.Add(entity.Mark));

        /// <summary>
        /// The marks are joined by commas, for example "A,B".
        /// </summary>
        public IEntityDisplay Create(IEnumerable<Plot> entities) => new Shower(() => Shown.Add(string.Join(",", entities.Select(e => e.Mark))));

        private class Shower : IEntityDisplay
        {
            private readonly Action _show;
            public Shower(Action show) => _show = show;
            public void Display(object parameter = null) => _show();
        }
    }
}
