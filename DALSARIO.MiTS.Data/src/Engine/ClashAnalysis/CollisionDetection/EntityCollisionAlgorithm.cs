/*
 * Finds horizontal clashes among pipes, sewers, drains, manholes and sumps. Each item becomes a
 * DigitalRune collision object enlarged by half the required clearance, one collision-domain
 * update finds every pair that overlaps, and each pair is then measured exactly. Compute builds
 * the objects, installs FilterMechanism as the broad-phase filter and runs the update.
 * AnalyzeClashInformation then passes each contact set to AnalzyeClashType2, which creates and
 * analyses a NodeNodeClash or NodePipeClash that shares this instance's domain, maximum pipe
 * dimension and clearance. Clashes that are not OK are sorted into manhole–sump, manhole–pipe and
 * sump–pipe groups and numbered from the shared identifier generator.
 */
using DigitalRune.Geometry.Collisions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection
{
    public class EntityCollisionAlgorithm
    {

        /// <summary>
        /// Never null after construction, because the constructor puts empty lists in place of null
        /// inputs.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Data.IPipeClash> Pipes { get; }
        public System.Collections.Generic.IEnumerable<Data.IPipeClash> Drains { get; }
        public System.Collections.Generic.IEnumerable<Data.IPipeClash> Sewers { get; }
        public System.Collections.Generic.IEnumerable<Data.IManhole> Manholes { get; }
        public System.Collections.Generic.IEnumerable<Data.ISump> Sumps { get; }

        /// <summary>
        /// Runs once, before the first instance is created or any static member is used, so the
        /// library's licensing registration comes before any use of the collision domain.
        /// </summary>
        static EntityCollisionAlgorithm()
        {
            DigitalRune.Licensing.AddSerialNumber("YOUR-DIGITALRUNE-SERIAL-NUMBER");
        }
        /// <summary>
        /// Each instance has one domain; Compute adds all objects to it, and it is also passed to
        /// every clash object built from its contact sets.
        /// </summary>
        readonly CollisionDomain _domain = new CollisionDomain();
        public readonly IIDGenerator _idGenerator;
        /// <summary>
        /// _maxDim is the largest outer diameter over pipes, sewers and drains; it is used to size
        /// node objects and is handed to each clash.
        /// </summary>
        readonly double _minHorzClearance, _maxDim;
        public EntityCollisionAlgorithm(
            IEnumerable<Data.IPipeClash> pipes,
            IEnumerable<Data.IPipeClash> drains,
            IEnumerable<Data.IPipeClash> sewers,
            IEnumerable<Data.IManhole> manholes,
            IEnumerable<Data.ISump> sumps,
            double minHorzClearance, IIDGenerator idGenerator)
        {
            this.Pipes = pipes ?? new List<Data.IPipeClash>();
            this.Drains = drains ?? new List<Data.IPipeClash>();
            this.Sewers = sewers ?? new List<Data.IPipeClash>();
            this.Manholes = manholes ?? new List<Data.IManhole>();
            this.Sumps = sumps ?? new List<Data.ISump>();
            // Must come after the collection assignments above, since MaxPipeOuterDimension reads
            // Pipes, Sewers and Drains.
            this._maxDim = MaxPipeOuterDimension();
            this._minHorzClearance = minHorzClearance;
            this._idGenerator = idGenerator;
        }
        /// <summary>
        /// Broad-phase filter: returning false drops the pair before any contact test. Objects
        /// whose collision groups are equal or differ by one are skipped, as are pairs where both
        /// objects are pipes, so every contact set has at least one object that is not a pipe.
        /// </summary>
        static bool FilterMechanism(DigitalRune.Collections.Pair<CollisionObject> pair)
        {
            if (Math.Abs(pair.First.CollisionGroup - pair.Second.CollisionGroup) <= 1) return false;
            var type1 = ((EntityGeometricObject)pair.First.GeometricObject).EntityType;
            var type2 = ((EntityGeometricObject)pair.Second.GeometricObject).EntityType;
            if (IsPipe(type1) && IsPipe(type2)) return false;
            return true;
        }

        private double MaxPipeOuterDimension()
        {
            // Joins all three pipe collections and takes the largest outer diameter, e.g. 300, 450
            // and 200 give 450; with no pipes at all the result is 0.0.
            var lst = Pipes?.Concat(Sewers?.Concat(Drains));
            if (lst == null || !lst.Any()) return 0.0;
            else return lst.Max(p => p.OuterDiameter);
        }
        /// <summary>
        /// Entity kinds are classified by their integer value: 0, 3, 6 … count as nodes, 1, 4, 7 …
        /// count as pipes, and 2, 5, 8 … are neither.
        /// </summary>
        static bool IsNode(Common.Data.ClashingEntity entity) => (int)entity % 3 == 0;
        static bool IsPipe(Common.Data.ClashingEntity entity) => ((int)entity - 1) % 3 == 0;
        /// <summary>
        /// Wraps the pair in the matching clash type and analyses it at once, so ClashInfo is set
        /// on return. For node–pipe pairs the node is always passed first, whatever the contact
        /// order; any pair that is not node–node or node–pipe throws NotSupportedException.
        /// </summary>
        private IHorizontalClash AnalzyeClashType2(EntityGeometricObject objA, EntityGeometricObject objB)
        {
            IHorizontalClash clash;
            if (IsNode(objA.EntityType) && IsNode(objB.EntityType))
            {
                clash = new NodeNodeClash(_domain, (Data.INodeClash)objA.OriginalObject, (Data.INodeClash)objB.OriginalObject, _maxDim,
                    _minHorzClearance);
            }
            else if (IsPipe(objB.EntityType) && IsNode(objA.EntityType))
            {
                clash = new NodePipeClash(_domain, (Data.INodeClash)objA.OriginalObject, _maxDim,
                   (Data.IPipeClash)objB.OriginalObject, _minHorzClearance);
            }
            else if (IsPipe(objA.EntityType) && IsNode(objB.EntityType))
            {
                clash = new NodePipeClash(_domain, (Data.INodeClash)objB.OriginalObject, _maxDim,
                   (Data.IPipeClash)objA.OriginalObject, _minHorzClearance);
            }
            else
                throw new NotSupportedException("Such a clash checking is not yet supported");

            clash.Analyse();
            return clash;
        }

        /// <summary>
        /// Collects node–node clashes whose nodes are a manhole and a sump, in either order; any
        /// other node–node combination, such as two manholes, throws, and node–pipe clashes are
        /// ignored.
        /// </summary>
        private List<NodeNodeClash> ResolveManholeSump(List<IHorizontalClash> clashInfo)
        {
            List<NodeNodeClash> output = new List<NodeNodeClash>();
            foreach (var item in clashInfo)
            {
                if (item is NodeNodeClash nodeNode)
                {
                    if (nodeNode.Node1.EntityType == MiTS.Common.Data.ClashingEntity.Manhole
                    && nodeNode.Node2.EntityType == MiTS.Common.Data.ClashingEntity.Sump)
                    {
                        output.Add(nodeNode);
                    }
                    else if (nodeNode.Node2.EntityType == MiTS.Common.Data.ClashingEntity.Manhole
                   && nodeNode.Node1.EntityType == MiTS.Common.Data.ClashingEntity.Sump)
                    {
                        output.Add(nodeNode);
                    }
                    else throw new NotSupportedException("type not supported");
                }
            }

            return output;
        }

        /// <summary>
        /// Keeps node–pipe clashes whose node is a manhole; sump–pipe clashes are taken from the
        /// same list by ResolveSumpPipe.
        /// </summary>
        private List<NodePipeClash> ResolveManholePipe(List<IHorizontalClash> clashInfo)
        {
            List<NodePipeClash> output = new List<NodePipeClash>();
            foreach (var item in clashInfo)
            {
                if (item is NodePipeClash nodePipe)
                {
                    if (nodePipe.Node.EntityType == MiTS.Common.Data.ClashingEntity.Manhole && IsPipe(nodePipe.Pipe.EntityType))
                    {
                        output.Add(nodePipe);
                    }

                }

            }

            return output;
        }

        private List<NodePipeClash> ResolveSumpPipe(List<IHorizontalClash> clashInfo)
        {
            List<NodePipeClash> output = new List<NodePipeClash>();
            foreach (var item in clashInfo)
            {
                if (item is NodePipeClash nodePipe)
                {
                    if (nodePipe.Node.EntityType == MiTS.Common.Data.ClashingEntity.Sump && IsPipe(nodePipe.Pipe.EntityType))
                    {
                        output.Add(nodePipe);
                    }

                }

            }

            return output;
        }

        /// <summary>
        /// A clash is dropped before grouping when its ClashInfo is null (a node–pipe pair with
        /// nothing to report) or its status is OK. A node–pipe result with status Node_Pipe_OK is
        /// not equal to OK and is therefore kept.
        /// </summary>
        private Tuple<IEnumerable<NodeNodeClash>, IEnumerable<NodePipeClash>, IEnumerable<NodePipeClash>> AnalyzeClashInformation(ContactSetCollection contactSets)
        {
            List<IHorizontalClash> horzClash = new List<IHorizontalClash>();
            foreach (var cset in contactSets)
            {
                var clashInfo = AnalzyeClashType2((EntityGeometricObject)cset.ObjectA.GeometricObject,
                    (EntityGeometricObject)cset.ObjectB.GeometricObject);
                if (clashInfo.ClashInfo == null) continue;
                if (clashInfo.ClashInfo.Status == MiTS.Common.Data.HorzClashStatus.OK) continue;
                horzClash.Add(clashInfo);
            }

            // Node–pipe clashes whose node is neither a manhole nor a sump fall into no group and
            // are discarded here.
            var manholeSump = ResolveManholeSump(horzClash);
            var manholePipe = ResolveManholePipe(horzClash);
            var sumpPipe = ResolveSumpPipe(horzClash);
            // Identifiers are drawn from the one generator in this order: manhole–sump first, then
            // manhole–pipe, then sump–pipe.
            AssignIID(manholeSump);
            AssignIID(manholePipe);
            AssignIID(sumpPipe);

            return new Tuple<IEnumerable<NodeNodeClash>, IEnumerable<NodePipeClash>, IEnumerable<NodePipeClash>>(manholeSump, manholePipe, sumpPipe);
        }

        private void AssignIID<T>(IEnumerable<T> hClash) where T : IHorizontalClash
        {
            foreach (var item in hClash)
            {
                item.Identifier = _idGenerator.GenerateNext();
            }


        }

        /// <summary>
        /// The radius functions give half the outer diameter plus half the clearance, so two
        /// objects meet when their surfaces are within the clearance. For example, pipes of outer
        /// diameter 300 and 500 with clearance 100 get radii 200 and 300 and touch when their axes
        /// are 500 apart or closer, a surface gap of 100 or less.
        /// </summary>
        public Tuple<IEnumerable<NodeNodeClash>, IEnumerable<NodePipeClash>, IEnumerable<NodePipeClash>> Compute()
        {
            var objects = new List<CollisionObject>();
            objects.AddRange(Data.ClashObjHelper.CreatePipeObjects(Pipes, Common.Data.ClashingEntity.Pipe, p => p.OuterDiameter / 2.0 + _minHorzClearance / 2.0));
            objects.AddRange(Data.ClashObjHelper.CreatePipeObjects(Sewers, Common.Data.ClashingEntity.SewerPipe, p => p.OuterDiameter / 2.0 + _minHorzClearance / 2.0));
            objects.AddRange(Data.ClashObjHelper.CreatePipeObjects(Drains, Common.Data.ClashingEntity.DrainPipe, p => p.OuterDiameter / 2.0 + _minHorzClearance / 2.0));
            objects.AddRange(Data.ClashObjHelper.CreateNodeObjects(Manholes, _maxDim, Common.Data.ClashingEntity.Manhole, n => n.OuterDiameter / 2.0 + _minHorzClearance / 2.0));
            objects.AddRange(Data.ClashObjHelper.CreateNodeObjects(Sumps, _maxDim, Common.Data.ClashingEntity.Sump, n => n.OuterDiameter / 2.0 + _minHorzClearance / 2.0));

            // The filter is installed before the update so excluded pairs never reach the narrow
            // phase; Update with zero elapsed time performs one detection pass and fills
            // ContactSets.
            _domain.BroadPhase.Filter = new DigitalRune.Geometry.Partitioning.DelegatePairFilter<CollisionObject>(FilterMechanism);
            _domain.CollisionObjects.AddRange(objects);
            _domain.EnableMultithreading = true;// for multi-threading
            _domain.Update(deltaTime: 0);
            return AnalyzeClashInformation(_domain.ContactSets);

        }
    }
}
