/*
 * Flags a road line that continues straight on from the line before it, where the previous line is
 * the one entering this line's incoming curve. AreLinesParallel is recomputed from the two line
 * geometries, and Delegator attributes tie it to the lines' end point positions. When its change
 * arrives, a ParallelLineOutput is added or removed, so this class keeps at most one. The output
 * level is chosen by the caller.
 */
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Entities;

namespace DALSARIO.Road.Engine.Verification
{
    public class LineVerification<P,L,C>:VerificationBase where P:Point where L:Line<P,L,C> where C:Curve<P,L,C>
    {
        private readonly IEntityDisplayFactory<P> _displayFactory;
        private readonly VerificationOutput.Level _parallelLineVerificationOutput;

        /// <summary>
        /// Builds its message and suggestion from the two lines' current marks at each read, and
        /// shows the display it was given.
        /// </summary>
        internal class ParallelLineOutput : ObservableObject,IVerificationOutput
        {
            private readonly IEntityDisplay _display;

            public ParallelLineOutput(L line, L prevLine, IEntityDisplay display,VerificationOutput.Level type)
            {
                Line = line;
                RaisePropertyChanged(nameof(Line));
                PrevLine = prevLine;
                RaisePropertyChanged(nameof(PrevLine));
                _display = display;
                Type = type;
            }

            protected L Line { get; private set; } 
            protected L PrevLine { get; private set; } 

            public VerificationOutput.Level Type { get; }

            [Delegator(nameof(Line),nameof(Line.Mark))]
            [Delegator(nameof(PrevLine),nameof(PrevLine.Mark))]
            public string Message => $"[{PrevLine.Mark}] makes a straight line with [{Line.Mark}]";
            
            
            public void Display()
            {
                _display.Display();
            }

            public string Suggestion => $"You can safely combine two lines {PrevLine.Mark} and {Line.Mark} into one";
        }
        public LineVerification(L l,IEntityDisplayFactory<P> displayFactory,VerificationOutput.Level parallelLineVerificationOutput)
        {
            _displayFactory = displayFactory;
            Line = l;
            _parallelLineVerificationOutput = parallelLineVerificationOutput;
            RaisePropertyChanged(nameof(Line));
        }


        protected L Line { get; private set; }

        //this give us the current line geometry
        [Delegator(nameof(Line),nameof(Line.FromPoint),nameof(Point.Position))]
        [Delegator(nameof(Line),nameof(Line.ToPoint),nameof(Point.Position))]
        private LineD LineGeometry => new LineD(Line.FromPoint.Position, Line.ToPoint.Position);

        /// <summary>
        /// Null when the line has no incoming curve or that curve has no incoming line.
        /// </summary>
        [Delegator(nameof(Line),nameof(Line.CurveIn),nameof(Curve<P,L,C>.LineIn))]
        private L PrevLine => Line?.CurveIn?.LineIn;
        
        //this give us the prev line geometry
        [Delegator(nameof(PrevLine),nameof(PrevLine.FromPoint),nameof(Point.Position))]
        [Delegator(nameof(PrevLine),nameof(PrevLine.ToPoint),nameof(Point.Position))]
        private LineD PrevLineGeometry
        {
            get
            {
                // Without a previous line a default LineD is returned; AreLinesParallel returns
                // false before using it.
                if (PrevLine == null)
                    return default(LineD);
                return new LineD(PrevLine.FromPoint.Position, PrevLine.ToPoint.Position);
            }
        }

        [Delegator(nameof(PrevLine))]
        [Delegator(nameof(PrevLineGeometry))]
        [Delegator(nameof(LineGeometry))]
        private bool AreLinesParallel
        {
            get
            {   
                if (PrevLine == null) return false;

                // When the previous line starts at this line's end point, the result comes only
                // from the Y coordinates of this line's two ends.
                if(PrevLine.FromPoint == Line.ToPoint)
                    return Line.FromPoint.Y == Line.ToPoint.Y; //same vertical mean parallel
                // The parallel test runs with a tolerance of 0.0001 passed through
                // Epsilon.WithValue.
                return Epsilon.WithValue(0.0001,() => LineGeometry.IsLineParallel(PrevLineGeometry));
            }
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(AreLinesParallel))
            {
                var outputs = ((IVerification)this).Outputs;
                // Removes the existing output once the lines stop being parallel, and adds one
                // only if none exists yet, so repeated notifications do not duplicate it. The
                // display is placed at the line's start point.
                if (outputs.OfType<ParallelLineOutput>().Any() && !AreLinesParallel)
                    RemoveOutput(outputs.OfType<ParallelLineOutput>().First());
                else if (!outputs.OfType<ParallelLineOutput>().Any() && AreLinesParallel)
                    AddOutput(new ParallelLineOutput(Line,PrevLine, _displayFactory.Create(Line.FromPoint),_parallelLineVerificationOutput), true);
            }
        }

    }
}
