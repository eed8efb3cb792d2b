/*
 * Keeps an ordered chain of points joined by lines, with a curve at each point where two lines
 * meet, and keeps the three lists and their cross-links in step when points are added or deleted,
 * when the chain is closed or opened, and when it is loaded. Line i runs from point i to point i +
 * 1. With two or more points, an open chain of n points has n - 1 lines and n - 2 curves, and a
 * closed one has n lines and n curves. ClosingCurveAtFront decides whether the curve at point 0
 * comes first or last in the curve list, which shifts every curve index by one. Edits run inside
 * BatchUpdate, and subclasses supply the concrete lines and curves through the abstract factory
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;

namespace DALSARIO.Road.Data.Entities
{
    public abstract class Alignment<P, L, C> : ObservableObject, IMESSerializable, IUpdating
        where P : Point
        where L : Line<P, L, C>
        where C : Curve<P, L, C>
    {
        #region fields, properties

        /// <summary>
        /// Backing lists are private, so outside code sees them only through the read-only views
        /// below, and every change goes through the point operations that keep lines and curves
        /// consistent.
        /// </summary>
        private readonly ObservableCollection<P> _points;
        private readonly ObservableCollection<L> _lines;
        private readonly ObservableCollection<C> _curves;
        /// <summary>
        /// Fixed at construction. On a closed alignment with this set to true, the curve at point 0
        /// is curve 0 and curve index equals point index. Otherwise the curve at point 0 is the
        /// last curve, and a point's curve sits at point index - 1.
        /// </summary>
        public bool ClosingCurveAtFront { get; }
        public ReadOnlyObservableCollection<P> Points { get; }
        public ReadOnlyObservableList<L> Lines { get; }
        public ReadOnlyObservableList<C> Curves { get; }

        /// <summary>
        /// True while a BatchUpdate is running; the setter is private, so only BatchUpdate changes
        /// it.
        /// </summary>
        public bool IsUpdating
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Restores the saved value instead of writing false. A nested BatchUpdate therefore leaves
        /// the flag true until the outermost call ends, and an exception in updateAction still
        /// resets it.
        /// </summary>
        public void BatchUpdate(Action updateAction)
        {
            bool originalValue = IsUpdating;
            IsUpdating = true;
            try
            {
                updateAction();
            }
            finally
            {
                IsUpdating = originalValue;
            }
        }

        #endregion

        #region constructor, abstract create function

        /// <summary>
        /// Each read-only view is built once over its backing list and announced with a property
        /// change. Later edits to the backing lists show through the views.
        /// </summary>
        protected Alignment(bool closingCurveAtFront)
        {
            _points = new ObservableCollection<P>();
            Points = new ReadOnlyObservableCollection<P>(_points);
            RaisePropertyChanged(nameof(Points));

            _lines = new ObservableCollection<L>();
            Lines = new ReadOnlyObservableList<L>(ObservableCollectionWrapper.Wrap(_lines));
            RaisePropertyChanged(nameof(Lines));

            _curves = new ObservableCollection<C>();
            Curves = new ReadOnlyObservableList<C>(ObservableCollectionWrapper.Wrap(_curves));
            RaisePropertyChanged(nameof(Curves));

            ClosingCurveAtFront = closingCurveAtFront;
        }

        /// <summary>
        /// Calls Halt on every line and then on every curve; Resume below walks them in the same
        /// order. Delete and DeserializeVer2 use Halt and Resume around rewiring.
        /// </summary>
        public void Halt()
        {
            foreach (var line in Lines)
            {
                line.Halt();
            }

            foreach (var curve in Curves)
            {
                curve.Halt();
            }
        }

        public void Resume()
        {
            foreach (var line in Lines)
            {
                line.Resume();
            }

            foreach (var curve in Curves)
            {
                curve.Resume();
            }
        }

        /// <summary>
        /// Subclasses build a bare line. The references are the existing lines the new one takes
        /// over from: the split line in AddPoint or the two merged lines in Delete. They are empty
        /// for a brand-new line.
        /// </summary>
        protected abstract L CreateLine(params L[] references);

        /// <summary>
        /// The end points are set after the factory call, so they override anything the subclass
        /// set.
        /// </summary>
        private L CreateLine(P from, P to, params L[] references)
        {
            var newLine = CreateLine(references);
            newLine.FromPoint = from;
            newLine.ToPoint = to;
            return newLine;
        }

        protected abstract C CreateCurve(params C[] references);

        /// <summary>
        /// The new curve sits at point, entering along line from and leaving along line to.
        /// </summary>
        private C CreateCurve(P point, L from, L to, params C[] references)
        {
            var newCurve = CreateCurve(references);
            newCurve.CurvePoint = point;
            newCurve.LineIn = from;
            newCurve.LineOut = to;
            return newCurve;
        }

        /// <summary>
        /// Geometry is rebuilt only when Set returns true and there are at least two points; with
        /// fewer points only the flag changes.
        /// </summary>
        public bool IsClosed
        {
            get => Get<bool>();
            set
            {
                if (Set(value) && Points.Count > 1)
                {
                    BatchUpdate(() =>
                    {
                        // Closing adds a line from the last point back to the first, a curve at
                        // the last point and a curve at the first point. Example with points A, B,
                        // C and the closing curve at the back: lines become AB, BC, CA and curves
                        // become B, C, A.
                        if (IsClosed)
                        {
                            // Line
                            var newLine = CreateLine(_points.Last(), _points.First());
                            var currentCurvePoint = _points.Last();
                            // Without any existing line, the new closing line is used on both
                            // sides of the last point's curve.
                            var curveLineOut = _lines.LastOrDefault() ?? newLine;
                            var newCurve = CreateCurve(currentCurvePoint, curveLineOut, newLine);
                            _lines.Add(newLine);

                            // Curve
                            var newCurveFront = CreateCurve(_points.First(), newLine, _lines.First());
                            _curves.Add(newCurve);
                            if (ClosingCurveAtFront)
                            {
                                _curves.Insert(0, newCurveFront);
                            }
                            else
                            {
                                _curves.Add(newCurveFront);
                            }
                        }
                        else
                        {
                            // Curve
                            if (ClosingCurveAtFront) _curves.RemoveAt(0);
                            else _curves.RemoveAt(_curves.Count - 1);
                            // Opening first removes the curve at point 0 from whichever end it
                            // lives at; this line then removes the curve at the last point, which
                            // is at the back in both layouts. Example: [A, B, C] or [B, C, A] both
                            // end as [B].
                            _curves.RemoveAt(_curves.Count - 1);

                            // Line
                            _lines.RemoveAt(_lines.Count - 1);

                            //clear curve in of first Line
                            OpenRoadClearCurve(_lines);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Clears the links at the new open ends: nothing comes into the first line and nothing
        /// leaves the last line.
        /// </summary>
        private void OpenRoadClearCurve(ObservableCollection<L> _lines)
        {
            _lines.First().CurveIn = default;
            _lines.LastOrDefault().CurveOut = default;
        }

        #endregion

        /// <summary>
        /// Projects the points to PointD and builds a polygon in point order to test its winding.
        /// Only Points is used, whether or not the alignment is closed.
        /// </summary>
        public bool IsClockwise => new PolygonD((from pt in Points select new PointD(pt.X, pt.Y)).ToArray()).Direction == PolyDirection.Clockwise;

        #region point insertion

        /// <summary>
        /// Prepends a point to an open alignment. The old first point gets a curve only if lines
        /// already exist; with a single point it simply becomes the other end.
        /// </summary>
        private void AddFrontPoint(P point, L lineOut, C curve)
        {
            // Add Line
            var newLine = lineOut ?? CreateLine(point, _points.First());
            var newCurve = default(C);

            // Add Curve
            if (_lines.Any())
            {
                newCurve = curve ?? CreateCurve(_points.First(), newLine, _lines.First());
            }
            _lines.Insert(0, newLine);

            if (newCurve != null)
            {
                // Assigned again so that a caller-supplied curve is also attached to the new line
                // and to _lines[1], which is the old first line once the insert above has run.
                newCurve.LineIn = newLine;
                newCurve.LineOut = _lines[1]; ;
                _curves.Insert(0, newCurve);
            }

            // Add Points
            _points.Insert(0, point);
        }

        /// <summary>
        /// Appends a point to an open alignment, mirroring AddFrontPoint: the old last point gets a
        /// curve only if lines already exist.
        /// </summary>
        private void AddEndPoint(P point, L lineIn, C curve)
        {
            // Add Line
            var newLine = lineIn ?? CreateLine(_points.Last(), point);
            var newCurve = default(C);

            // Add Curve
            if (_lines.Any())
            {
                newCurve = curve ?? CreateCurve(_points.Last(), _lines.Last(), newLine);
            }
            _lines.Add(newLine);

            // Add Points
            _points.Add(point);

            if (newCurve != null)
            {
                newCurve.LineOut = newLine;
                // _lines has already grown by the time this runs, so Count - 2 is the old last
                // line.
                newCurve.LineIn = _lines[_lines.Count - 2]; ;
                _curves.Add(newCurve);
            }
        }

        /// <summary>
        /// Inserts point so that it ends up at Points[index]; lineIn, lineOut and curve replace the
        /// new line before the point, the new line after it and its curve. On an open alignment,
        /// index 0 and index Count go to the front and end helpers. Every other case, and every
        /// closed case, splits the line that currently leads into position index.
        /// </summary>
        protected void AddPoint(P point, int index, L lineIn = null, L lineOut = null, C curve = null)
        {
            BatchUpdate(() =>
            {
                // Add first point
                if (!_points.Any())
                {
                    _points.Add(point);

                    // A closed alignment with one point gets a line from the point to itself.
                    if (IsClosed)
                    {
                        _lines.Add(CreateLine(point, point));
                    }

                    return;
                }

                if (!IsClosed)
                {
                    // First, determine at what index point should be inserted
                    if (index == 0)
                    {
                        AddFrontPoint(point, lineOut, curve);
                        return;
                    }

                    if (index == _points.Count)
                    {
                        AddEndPoint(point, lineIn, curve);
                        return;
                    }
                }

                // Line index - 1 ends at the point now at index; the modulo wraps index 0 on a
                // closed alignment to the closing line. Example: closed with 3 points and index 0
                // gives (0 - 1 + 3) % 3 = 2. Points are inserted only at the very end, so all
                // index arithmetic here uses the old positions.
                var originalLineIndex = (index - 1 + _lines.Count) % _lines.Count;
                var originalLine = _lines[originalLineIndex];

                // Create two lines
                var lines = new List<L>
                {
                    lineIn ?? CreateLine(originalLine.FromPoint, point, originalLine),
                    lineOut ?? CreateLine(point, originalLine.ToPoint, originalLine)
                };

                // Add curve
                var curveIndex = 0;
                // Both halves of the split line are created with it as reference, and the new
                // curve joins them at the inserted point.
                var newCurves = curve ?? CreateCurve(point, lines[0], lines[1]);
                if (_curves.Any())
                {
                    // Maps the point index to a curve index with the layout rule. prevCurve
                    // belongs to the previous point and gets the first half as its outgoing line;
                    // nextCurve belongs to the following point and gets the second half as its
                    // incoming line. Example: an open alignment A, B, C with P inserted at 1 gives
                    // curveIndex 0: there is no prevCurve, and B's curve gets the new line P→B.
                    curveIndex = IsClosed && ClosingCurveAtFront ? index : index - 1;
                    var prevCurve = IsValidIndex(_curves, curveIndex - 1) ? _curves[(curveIndex - 1 + _curves.Count) % _curves.Count] : null;
                    var nextCurve = IsValidIndex(_curves, curveIndex) ? _curves[(curveIndex + _curves.Count) % _curves.Count] : null;

                    if (prevCurve != null)
                    {
                        prevCurve.LineOut = lines[0];
                    }

                    if (nextCurve != null)
                    {
                        nextCurve.LineIn = lines[1];
                    }
                }

                // The first half takes the split line's slot and the second half goes right after
                // it. For index 0 the second half goes to slot 0 instead, because the split line
                // was the closing line at the end.
                _lines[originalLineIndex] = lines.First();
                for (var i = 1; i < lines.Count; ++i)
                {
                    var lineIndex = index == 0 ? i - 1 : originalLineIndex + i;
                    _lines.Insert(lineIndex, lines[i]);
                }

                // This branch is only reached on a closed alignment. The curve of the old point 0
                // moves from the back to the front because that point becomes point 1, and the new
                // point's curve becomes the closing curve at the back.
                if (index == 0 && !ClosingCurveAtFront)
                {
                    // Curve should be inserted at the back of collection
                    if (_curves.Any())
                    {
                        _curves.Move(_curves.Count - 1, 0);
                    }
                    _curves.Add(newCurves);
                }
                else
                {
                    // Otherwise the new curve goes to the slot its point index maps to, which is 0
                    // for index 0 with the closing curve at the front.
                    _curves.Insert(index == 0 ? 0 : curveIndex, newCurves);
                }

                // Add second Curve at Last position
                if (IsClosed && !_curves.Skip(1).Any())
                {
                    // Reached when a closed alignment with one point gains its second point: point
                    // 0 also needs a curve, running from the second half back into the first.
                    // Example: with the closing curve at the back and index 1, the curves end as
                    // [new point's curve, point 0's curve].
                    if (index == 1)
                        _curves.Insert(!ClosingCurveAtFront ? 1 : 0, CreateCurve(_points[0], lines[1], lines[0]));
                    else
                        _curves.Insert(index == 0 && !ClosingCurveAtFront ? 0 : 1, CreateCurve(_points[0], lines[1], lines[0]));
                }

                // Add point
                _points.Insert(index, point);
            });
        }

        /// <summary>
        /// Checks if the item at the given index is usable
        /// </summary>
        /// <param name="list">List in which the index should be used</param>
        /// <param name="index">Index itself, can be any integer value since it doesn't get used</param>
        /// <returns>True if there are elements inside the List and the index is not out of bounds</returns>
        private bool IsValidIndex<T>(IList<T> list, int index)
        {
            // On a closed alignment any index is accepted because callers wrap it with a modulo;
            // on an open one it must lie within range. An empty list always gives false.
            return list.Any() && (IsClosed || index >= 0 && index < list.Count);
        }

        #endregion

        #region point deletion

        /// <summary>
        /// Deletes the given point from the Alignment. If the point was not found, this method does nothing.
        /// </summary>
        /// <param name="point">Point that should be deleted from the Alignment</param>
        public void Delete(P point)
        {
            BatchUpdate(() =>
            {
                var index = _points.IndexOf(point);
                if (index == -1)
                {
                    return;
                }
                var originalIndex = index;

                // Determine what's around the point
                var prevLine = IsValidIndex(_lines, originalIndex - 1) ? _lines[(originalIndex - 1 + _lines.Count) % _lines.Count] : null;
                // prevLine ends at the point and nextLine starts at it. Either is null at an end
                // of an open alignment, and prevLine wraps to the closing line on a closed one.
                var nextLine = IsValidIndex(_lines, originalIndex) ? _lines[originalIndex] : null;

                if (prevLine == null && nextLine == null)
                {
                    // No lines in alignment
                    _points.Remove(point);
                    return;
                }

                // On a closed alignment with one line, index - 1 wraps onto the same line as
                // index, so deleting the point removes that line too.
                if (prevLine == nextLine)
                {
                    // Removing the single point on an open alignment
                    _points.Remove(point);
                    _lines.RemoveAt(0);
                    return;
                }

                // Converts the point index to its curve index by the same layout rule as AddPoint,
                // then picks the curves at the previous point, this point and the next point. On
                // an open alignment, any of them past the ends is null.
                index -= IsClosed && ClosingCurveAtFront ? 0 : 1;
                var prevCurve = IsValidIndex(_curves, index - 1) ? _curves[(index - 1 + _curves.Count) % _curves.Count] : null;
                var curve = IsValidIndex(_curves, index) ? _curves[(index + _curves.Count) % _curves.Count] : null;
                var nextCurve = IsValidIndex(_curves, index + 1) ? _curves[(index + 1) % _curves.Count] : null;

                // Deleting the first point of an open alignment turns the second point into an
                // end, so its curve is detached from both lines and dropped along with the first
                // line.
                if (prevLine == null)
                {
                    if (nextCurve != null)
                    {
                        nextCurve.LineOut.CurveIn = default;
                        nextCurve.LineIn = default;
                        nextCurve.LineOut = default;
                        _curves.Remove(nextCurve);
                    }

                    _lines.Remove(nextLine);
                }
                else if (nextLine == null)
                {
                    // Deleting the last point of an open alignment mirrors that case: the previous
                    // point loses its curve and the last line is removed.
                    if (prevCurve != null)
                    {
                        prevCurve.LineIn.CurveOut = default;
                        prevCurve.LineIn = default;
                        prevCurve.LineOut = default;
                        _curves.Remove(prevCurve);
                    }

                    _lines.Remove(prevLine);
                }
                else
                {
                    // Delete lines
                    var concatLine = CreateLine(prevLine.FromPoint, nextLine.ToPoint, prevLine, nextLine);

                    // Delete curves
                    if (prevCurve != null && prevCurve == nextCurve)
                    {
                        // On a closed two-point alignment the previous and next curve are the same
                        // curve. It is dropped because the single remaining point has no corner.
                        _curves.Remove(prevCurve);
                    }
                    else
                    {
                        // Otherwise each neighbouring curve is pointed at the merged line between
                        // its own Halt and Resume.
                        if (prevCurve != null)
                        {
                            prevCurve.Halt();
                            prevCurve.LineOut = concatLine;
                            prevCurve.Resume();
                        }

                        if (nextCurve != null)
                        {
                            nextCurve.Halt();
                            nextCurve.LineIn = concatLine;
                            nextCurve.Resume();
                        }
                    }

                    // Removing last point on a closed alignment with the closing curve at the back
                    if (IsClosed && !ClosingCurveAtFront && _curves.Skip(1).Any() && curve == _curves.Last())
                    {
                        // Deleting point 0 when its curve sits at the back: point 1's curve, first
                        // in the list, moves to just before it. After the removal below it is last
                        // and becomes the new closing curve.
                        _curves.Move(0, _curves.Count - 2);
                    }

                    if (curve != null)
                    {
                        _curves.Remove(curve);
                    }

                    _lines.Remove(nextLine);
                    // nextLine has been removed, so prevLine's slot is taken by the merged line.
                    // For point 0, prevLine was the closing line, which is last once slot 0 is
                    // gone.
                    var concatLineIndex = originalIndex == 0 ? _lines.Count - 1 : originalIndex - 1;
                    _lines[(concatLineIndex + _lines.Count) % _lines.Count] = concatLine;
                }

                _points.Remove(point);
            });
        }

        #endregion

        /// <summary>
        /// Shifts every point by offset through Point.Move; lines and curves are not touched here.
        /// </summary>
        public void BatchMove(PointD offset)
        {
            for (var i = 0; i < _points.Count; ++i)
            {
                _points[i].Move(offset);
            }
        }

        #region serialization

        /// <summary>
        /// Both deserializers read points, then lines, then curves, matching the write order below.
        /// </summary>
        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            SerializeVer1_2(writer);
        }

        private void SerializeVer1_2(IMESSerializer writer)
        {
            writer.Write(_points);
            writer.Write(_lines);
            writer.Write(_curves);
        }

        /// <summary>
        /// Links an open chain in which curve i sits between line i and line i + 1. The first line
        /// gets no incoming curve and the last line no outgoing one. A single line with no curves
        /// takes the first branch and ends with both sides empty.
        /// </summary>
        private void SetOpenLineCurveRelationship(List<L> newLineList, List<C> newCurveList)
        {
            for (int i = 0; i < newLineList.Count; i++)
            {
                if (i == 0)
                {
                    newLineList[i].CurveIn = default;
                    newLineList[i].CurveOut = newCurveList.Count == 0 ? default : newCurveList[i];
                }
                else if (i == newLineList.Count - 1)
                {
                    newLineList[i].CurveIn = newCurveList[i - 1];
                    newLineList[i].CurveOut = default;
                }
                else
                {
                    newLineList[i].CurveIn = newCurveList[i - 1];
                    newLineList[i].CurveOut = newCurveList[i];
                }
            }

            for (int i = 0; i < newCurveList.Count; i++)
            {
                newCurveList[i].LineIn = newLineList[i];
                newCurveList[i].LineOut = newLineList[i + 1];
            }
        }

        private void SetCloseLineCurveRelationship(List<L> newLineList, List<C> newCurveList)
        {
            var diff = ClosingCurveAtFront ? 0 : newLineList.Count - 1;
            for (int i = 0; i < newLineList.Count; i++)
            {
                newLineList[i].CurveIn = newCurveList[(diff + i) % newLineList.Count];
                newLineList[i].CurveOut = newCurveList[(diff + i + 1) % newLineList.Count];
            }
        }

        /// <summary>
        /// Reads points and lines into the existing lists, then rebuilds the curve list in point
        /// order for the current layout, starting at point diff and wrapping once. Each point takes
        /// the saved curve with a matching CurvePoint, or a new curve between its two lines if none
        /// matches. SingleOrDefault throws if two saved curves match the same point.
        /// </summary>
        private void DeserializeVedr1(IMESDeserializer reader)
        {
            reader.ReadListIntoCollection(_points);
            reader.ReadListIntoCollection(_lines);

            _curves.Clear();
            var referenceCurves = reader.ReadList<C>();
            // Derives closedness from the loaded counts, since IsClosed is only set below.
            var diff = _lines.Count == _points.Count && ClosingCurveAtFront ? 0 : 1;
            // Example: closed A, B, C with the closing curve at the back visits B, C, A.
            foreach (var point in _points.Skip(diff).Concat(_points).Take(referenceCurves.Count))
            {
                var refCurve = referenceCurves.SingleOrDefault(c => c.CurvePoint == point);
                if (refCurve == null)
                {
                    var pointIndex = _points.IndexOf(point);
                    var lineFrom = _lines[(pointIndex - 1 + _lines.Count) % _lines.Count];
                    var lineTo = _lines[pointIndex % _lines.Count];
                    _curves.Add(CreateCurve(point, lineFrom, lineTo));
                }
                else
                {
                    _curves.Add(refCurve);
                }
            }

            // Written through Set by name rather than the property setter, so loading does not add
            // or remove closing lines and curves.
            Set(_lines.Count == _points.Count, nameof(IsClosed));
        }

        /// <summary>
        /// Rebuilds the curves as version 1 does, then sets every line–curve link explicitly while
        /// all lines and curves are halted.
        /// </summary>
        private void DeserializeVer2(IMESDeserializer reader)
        {
            reader.ReadListIntoCollection(_points);
            reader.ReadListIntoCollection(_lines);

            _curves.Clear();
            var referenceCurves = reader.ReadList<C>();
            var diff = _lines.Count == _points.Count && ClosingCurveAtFront ? 0 : 1;
            foreach (var point in _points.Skip(diff).Concat(_points).Take(referenceCurves.Count))
            {
                var refCurve = referenceCurves.SingleOrDefault(c => c.CurvePoint == point);
                if (refCurve == null)
                {
                    var pointIndex = _points.IndexOf(point);
                    var lineFrom = _lines[(pointIndex - 1 + _lines.Count) % _lines.Count];
                    var lineTo = _lines[pointIndex % _lines.Count];
                    _curves.Add(CreateCurve(point, lineFrom, lineTo));
                }
                else
                {
                    _curves.Add(refCurve);
                }
            }

            var newLineList = _lines.ToList();
            var newCurveList = _curves.ToList();
            
            // Fix Halted, No Updated Range
            foreach (var line in newLineList)
            {
                line.Halt();
            }
            foreach (var curve in newCurveList)
            {
                curve.Halt();
            }

            // Fewer curves than lines means an open chain; equal counts, including zero and zero,
            // take the closed branch.
            if (newLineList.Count != newCurveList.Count)
            {
                SetOpenLineCurveRelationship(newLineList, newCurveList);
            }
            else
            {
                SetCloseLineCurveRelationship(newLineList, newCurveList);
            }
            
            for (int i = 0; i < newLineList.Count; i++)
            {
                newLineList[i].Resume();
            }
            for (int i = 0; i < newCurveList.Count; i++)
            {
                newCurveList[i].Resume();
            }

            Set(_lines.Count == _points.Count, nameof(IsClosed));
        }

        /// <summary>
        /// Any version other than 1 or 2 throws.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            switch (version)
            {
                case 1:
                    DeserializeVedr1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                default:
                    throw new NotImplementedException($"{version} not found");
            }
        }

        #endregion
    }
}
