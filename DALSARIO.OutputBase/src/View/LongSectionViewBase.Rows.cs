using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Entity;

using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.OutputBase.View
{
    // The profile drawing and the node rows of the table under it: lead lines, node marks and
    // sizes, ground levels and node depths. Levels are in millimetres and labelled in metres.
    public abstract partial class LongSectionViewBase<TExtEnum, LExtEnum, SExtEnum, U, T>
    {
        /// <summary>
        /// The title of a section: the marks of its branches, in order, joined by the separator.
        /// </summary>
        protected static string GenerateSectionName(IEnumerable<T> branches, string separator)
        {
            return string.Join(separator, branches.Select(branch => branch.Mark));
        }

        /// <summary>
        /// The profile from left to right: a box for each node, each branch with the elements
        /// crossing it and its water texts, and the ground line.
        /// </summary>
        private IEnumerable<VGeometry> GenerateBranchList(LongSegment<T> edgeList)
        {
            var branches = edgeList.Segments;
            var geometries = new List<VGeometry>();
            var groundPoints = new List<PointD>();

            this.CreateFirstTxtWater(0, edgeList, geometries);
            for (var i = 0; i < branches.Count; i++)
            {
                var branch = branches[i];
                var currX = NodeX(branches, i);
                geometries.AddRange(this.NodeRect(NodeAt(branches, i), NodeInvert(branches, i), currX));
                geometries.AddRange(this.BranchLevel(currX, branch));
                geometries.AddRange(this.DrawIntersectingElement(currX, edgeList, branch));
                this.CreateFirstTxtWater2(currX, branch, geometries);
                this.CreateSecondTxtWater(currX, branch, geometries);
                this.WaterLevel(currX, branch, geometries);
                groundPoints.AddRange(this.GroundProfile(currX, branch));
            }

            var last = branches.Count;
            geometries.AddRange(this.NodeRect(NodeAt(branches, last), NodeInvert(branches, last), NodeX(branches, last)));
            geometries.AddRange(this.CreatePolylines(groundPoints));
            return geometries;
        }

        /// <summary>
        /// The ground along a branch: the points given in GroundLevels for it (their X measured
        /// from the branch's start), else a straight line between its nodes' ground levels.
        /// </summary>
        private IEnumerable<PointD> GroundProfile(double currX, T branch)
        {
            if (this.GroundLevels != null && this.GroundLevels.TryGetValue(branch, out var points))
            {
                return points.Select(pt => new PointD(currX + pt.X, pt.Y));
            }
            return new[] { new PointD(currX, branch.StartNode.GroundLevel), new PointD(currX + branch.Length, branch.EndNode.GroundLevel) };
        }

        /// <summary>
        /// Vertical lead lines from the datum up to the ground, at every node and at every interval
        /// mark along the chainage (the ground taken linearly between the two nodes).
        /// </summary>
        private void AddLeadLine(GeometriesByRow geometries, List<T> edges, double interval)
        {
            for (var i = 0; i <= edges.Count; i++)
            {
                this.AddLeadLineAt(geometries, NodeX(edges, i), NodeAt(edges, i).GroundLevel);
            }

            double labeling = interval;
            double accLength = 0;
            foreach (var branch in edges)
            {
                accLength += branch.Length;
                for (; labeling < accLength; labeling += interval)
                {
                    this.AddLeadLineAt(geometries, labeling, GroundLevelAt(branch, labeling - accLength + branch.Length));
                }
            }
        }

        private void AddLeadLineAt(GeometriesByRow geometries, double x, double groundLevel)
        {
            var line = this.CreateLine(new PointD(x, this.DatumLevelMM), new PointD(x, groundLevel), this.LLeadEnum);
            geometries.Add(TableItem[TableEnum.Datum], line);
        }

        /// <summary>The mark of each node at its chainage, and the size of each branch.</summary>
        private void ShowNodeLabel(GeometriesByRow geometries, List<T> edges)
        {
            for (var i = 0; i <= edges.Count; i++)
            {
                this.AddRowLabel(geometries, TableEnum.ManHole, NodeX(edges, i), NodeAt(edges, i).Mark, this.TNodeEnum);
                if (i < edges.Count)
                {
                    this.ShowDimensionLabel(geometries, edges, NodeX(edges, i), edges[i]);
                }
            }
        }

        /// <summary>
        /// The ground level at every node and at every interval mark (taken linearly between the
        /// two nodes).
        /// </summary>
        private void AddGroundLevelLabel(GeometriesByRow geometries, List<T> edges, double interval)
        {
            for (var i = 0; i <= edges.Count; i++)
            {
                this.AddRowLabel(geometries, TableEnum.GroundLevel, NodeX(edges, i), this.LevelM(NodeAt(edges, i).GroundLevel), this.TGroundEnum);
            }

            double labeling = interval;
            double accLength = 0;
            foreach (var branch in edges)
            {
                accLength += branch.Length;
                for (; labeling < accLength; labeling += interval)
                {
                    var ground = GroundLevelAt(branch, labeling - accLength + branch.Length);
                    this.AddRowLabel(geometries, TableEnum.GroundLevel, labeling, this.LevelM(ground), this.TGroundEnum);
                }
            }
        }

        /// <summary>The depth of each node: from its ground level down to its lowest invert and sump.</summary>
        private void AddSumpDepth(GeometriesByRow geometries, List<T> edges)
        {
            for (var i = 0; i <= edges.Count; i++)
            {
                var depth = NodeAt(edges, i).GroundLevel - NodeInvert(edges, i);
                this.AddRowLabel(geometries, TableEnum.SumpDepthLevel, NodeX(edges, i), this.LevelM(depth), this.TNodeDepthEnum);
            }
        }

        /// <summary>A text turned upright at the given chainage in a row of the table.</summary>
        private void AddRowLabel(GeometriesByRow geometries, TableEnum row, double x, string text, TExtEnum textEnum)
        {
            var label = this.CreateText(new PointD(x, 0), text, textEnum);
            RotationSpecialHandle(label);
            label.Rotation = Math.PI / 2;
            geometries.Add(TableItem[row], label);
        }

        /// <summary>Node i of a run of branches: the start of branch i, the end of the last one.</summary>
        private static U NodeAt(List<T> branches, int i)
        {
            return i < branches.Count ? branches[i].StartNode : branches[i - 1].EndNode;
        }

        /// <summary>The chainage of node i: the length of the branches before it.</summary>
        private static double NodeX(List<T> branches, int i)
        {
            return branches.Take(i).Sum(branch => branch.Length);
        }

        /// <summary>
        /// The bottom of node i: the lower of the inverts meeting there when the incoming branch
        /// drops into the outgoing one, else the outgoing invert, less the node's sump below it.
        /// </summary>
        private static double NodeInvert(List<T> branches, int i)
        {
            double il;
            if (i == branches.Count)
            {
                il = branches[i - 1].EndIL;
            }
            else
            {
                il = branches[i].StartIL;
                if (i > 0 && GotDrop(branches[i - 1].EndIL, il))
                {
                    il = Math.Min(il, branches[i - 1].EndIL);
                }
            }
            return il - NodeAt(branches, i).DepthBelowInvert;
        }

        /// <summary>The ground at an offset along a branch, linear between its two nodes.</summary>
        private static double GroundLevelAt(T branch, double offset)
        {
            var start = branch.StartNode.GroundLevel;
            return start + (branch.EndNode.GroundLevel - start) * (offset / branch.Length);
        }
    }
}
